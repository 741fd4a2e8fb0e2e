/*
 * Defines a canvas icon of stacked lines, a command base that assigns its category, and a comparer
 * that treats vectors as equal when they round to the same grid cell. It also defines a tree node
 * that, on click, finds the support object whose job id matches its stored id, prepares every
 * support object, sets the match's layer index to 0 and runs the diagnose command.
 */
namespace ZalvaRa
{
	using System;
	using System.CodeDom.Compiler;
	using cl = System.ComponentModel;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;
	using System.Dynamic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Management;
	using System.Net.NetworkInformation;
	using System.Runtime.CompilerServices;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Security.Cryptography;
	using System.Security.Principal;
	using System.Web;

	sealed class LinesIcon : CanvasBase
	{
		protected override void DrawCanvas()
		{
			for (int i = 0; i < 5; i++)
			{
				// Five lines span x from 0.15 to 1, stepping y down by 0.18: 1, 0.82, 0.64, 0.46,
				// 0.28.
				DrawLine(0.15f, 1f - i * 0.18f, 1f, 1f - i * 0.18f, ThemeConfig.GetAccentFillColor(), 2f);
			}
		}
	}

	abstract class CommandBase2 : CommandBase
	{
		public CommandBase2(string text) : base(text)
		{
			AssignCategory(ResourceStrings2.lpx());
		}
	}

	sealed class VertexComparer : IEqualityComparer<Vector3>
	{
		private float threshold = 0.0001f;
		private int scale = 10000;
		public VertexComparer(float threshold = 0.0001f)
		{
			this.threshold = threshold;
			// The scale is the number of grid cells per unit, so the default 0.0001 gives 10000.
			scale = (int)Math.Round(1f / threshold, 0);
		}

		public bool Equals(Vector3 p1, Vector3 p2)
		{
			GridIndex z1 = ToGridIndex(p1);
			GridIndex z2 = ToGridIndex(p2);
			return z1.Index0 == z2.Index0 && z1.Index1 == z2.Index1 && z1.Index2 == z2.Index2;
		}

		public int GetHashCode(Vector3 point)
		{
			GridIndex rounded = ToGridIndex(point);
			// Hashes come from the same grid cells that Equals compares, so equal points always
			// hash alike.
			return rounded.Index0.GetHashCode() ^ rounded.Index1.GetHashCode() ^ rounded.Index2.GetHashCode();
		}

		public GridIndex ToGridIndex(Vector3 point)
		{
			// At scale 10000, 0.12344 becomes 1234.4 and rounds to 1234. The decimal and int casts
			// throw OverflowException on NaN, on infinity or on cells beyond int range.
			int x = (int)Math.Round((decimal)(point.X * scale), MidpointRounding.AwayFromZero);
			int y = (int)Math.Round((decimal)(point.Y * scale), MidpointRounding.AwayFromZero);
			int z = (int)Math.Round((decimal)(point.Z * scale), MidpointRounding.AwayFromZero);
			GridIndex rvalu = new GridIndex(x, y, z);
			return rvalu;
		}
	}

	sealed class ParentObjectNode : FTreeListObjects.FTreeNode
	{
		private Guid parentObjectId;
		public ParentObjectNode(Guid id) : base(ResourceStrings2.lok(), null)
		{
			FParentObjectId = id;
		}

		public Guid FParentObjectId
		{
			get
			{
				Guid zkey = parentObjectId;
				return zkey;
			}
			set
			{
				parentObjectId = value;
			}
		}

		public override void Click()
		{
			base.Click();
			SelectParentObject();
		}

		public void SelectParentObject()
		{
			DataOptions questObj = AppSettings.SupportObjects.FirstOrDefault(a =>
			{
				Guid key = a.GetJobId();
				bool rvalu = key == FParentObjectId;
				return rvalu;
			});
			// With no matching job id, nothing is prepared and the command is not run.
			if (questObj == null)
				return;
			foreach (DataOptions quest in AppSettings.SupportObjects)
			{
				quest.Prepare();
			}
			questObj.SetLayerIndex(0u);
			CommandRegistry.DiagnoseJob.PerformClick(EventArgs.Empty);
		}
	}
}
