/*
 * Defines JSON-mapped settings records for boolean, floating-point and integer items, a few plain
 * data carriers, an integer 2D vector with geometry helpers, and a canvas that draws a number. The
 * settings classes are flat property bags with no validation, and their wire names come from
 * System.Text.Json. Only "type" and "unit" are pinned by attributes, and the rest follow the
 * lowercase C# property names. LongVector does all of its arithmetic on long coordinates and
 * carries an Occupant tag that some operations keep and others reset to -1.
 */
using Axtra3D.Bridge.SDK;
using System;
using System.Dynamic;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Settings for a boolean item, where the current and default values are bool. Nothing links
/// currentvalue to defaultvalue, so a caller that wants a reset must copy one into the other
/// itself.
/// </summary>
internal sealed class ItemSettings
{
	private string valueType;

	private bool currentValue;

	private bool defaultValue;

	private string tooltipText;

	private string showName;

	private bool isVisible;

	private bool isEnabled;

	/// <summary>
	/// The attribute fixes the JSON name as "type" whatever naming policy the serializer options
	/// carry. Unattributed properties use their identifiers as written, which are already
	/// lowercase, unless a policy renames them.
	/// </summary>
	[JsonPropertyName("type")]
	public string ValueType
	{
		get
		{
			return this.valueType;
		}
		set
		{
			this.valueType = value;
		}
	}

	public bool currentvalue
	{
		get
		{
			return this.currentValue;
		}
		set
		{
			this.currentValue = value;
		}
	}

	public bool defaultvalue
	{
		get
		{
			return this.defaultValue;
		}
		set
		{
			this.defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this.tooltipText;
		}
		set
		{
			this.tooltipText = value;
		}
	}

	public string showname
	{
		get
		{
			return this.showName;
		}
		set
		{
			this.showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
}

/// <summary>
/// Has the same members and JSON names as ItemSettings, so one payload deserializes into either
/// class.
/// </summary>
internal sealed class ItemOptions
{
	private string valueType;

	private bool currentValue;

	private bool defaultValue;

	private string tooltipText;

	private string showName;

	private bool isVisible;

	private bool isEnabled;

	[JsonPropertyName("type")]
	public string ValueType
	{
		get
		{
			return this.valueType;
		}
		set
		{
			this.valueType = value;
		}
	}

	public bool currentvalue
	{
		get
		{
			return this.currentValue;
		}
		set
		{
			this.currentValue = value;
		}
	}

	public bool defaultvalue
	{
		get
		{
			return this.defaultValue;
		}
		set
		{
			this.defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this.tooltipText;
		}
		set
		{
			this.tooltipText = value;
		}
	}

	public string showname
	{
		get
		{
			return this.showName;
		}
		set
		{
			this.showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
}

/// <summary>
/// Settings for a floating-point item. Nothing checks that minvalue is at most maxvalue, that the
/// alarm limits lie inside that range, or that currentvalue respects them, so any such rule must be
/// enforced by whoever fills or reads this object.
/// </summary>
internal sealed class AnalogSettings
{
	private string valueType;

	private double currentValue;

	private double defaultValue;

	private double maxValue;

	private double minValue;

	private double maxAlarmValue;

	private double minAlarmValue;

	private double stepValue;

	private int decimals;

	private string tooltipText;

	private string showName;

	private string unitText;

	private bool isVisible;

	private bool isEnabled;

	[JsonPropertyName("type")]
	public string ValueType
	{
		get
		{
			return this.valueType;
		}
		set
		{
			this.valueType = value;
		}
	}

	public double currentvalue
	{
		get
		{
			return this.currentValue;
		}
		set
		{
			this.currentValue = value;
		}
	}

	public double defaultvalue
	{
		get
		{
			return this.defaultValue;
		}
		set
		{
			this.defaultValue = value;
		}
	}

	public double maxvalue
	{
		get
		{
			return this.maxValue;
		}
		set
		{
			this.maxValue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return this.minValue;
		}
		set
		{
			this.minValue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return this.maxAlarmValue;
		}
		set
		{
			this.maxAlarmValue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return this.minAlarmValue;
		}
		set
		{
			this.minAlarmValue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return this.stepValue;
		}
		set
		{
			this.stepValue = value;
		}
	}

	/// <summary>
	/// The @ escapes the C# keyword, so the JSON member is named "decimal". It holds an int count
	/// of decimals.
	/// </summary>
	public int @decimal
	{
		get
		{
			return this.decimals;
		}
		set
		{
			this.decimals = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this.tooltipText;
		}
		set
		{
			this.tooltipText = value;
		}
	}

	public string showname
	{
		get
		{
			return this.showName;
		}
		set
		{
			this.showName = value;
		}
	}

	/// <summary>
	/// Pinned to "unit" because the C# name is capitalized and would otherwise serialize as "Unit"
	/// under default options.
	/// </summary>
	[JsonPropertyName("unit")]
	public string Unit
	{
		get
		{
			return this.unitText;
		}
		set
		{
			this.unitText = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
}

/// <summary>
/// The int counterpart of AnalogSettings, with the same JSON names but no decimal property.
/// </summary>
internal sealed class IntegerSettings2
{
	private string valueType;

	private int currentValue;

	private int defaultValue;

	private int maxValue;

	private int minValue;

	private int maxAlarmValue;

	private int minAlarmValue;

	private int stepValue;

	private string tooltipText;

	private string showName;

	private string unitText;

	private bool isVisible;

	private bool isEnabled;

	[JsonPropertyName("type")]
	public string ValueType
	{
		get
		{
			return this.valueType;
		}
		set
		{
			this.valueType = value;
		}
	}

	public int currentvalue
	{
		get
		{
			return this.currentValue;
		}
		set
		{
			this.currentValue = value;
		}
	}

	public int defaultvalue
	{
		get
		{
			return this.defaultValue;
		}
		set
		{
			this.defaultValue = value;
		}
	}

	public int maxvalue
	{
		get
		{
			return this.maxValue;
		}
		set
		{
			this.maxValue = value;
		}
	}

	public int minvalue
	{
		get
		{
			return this.minValue;
		}
		set
		{
			this.minValue = value;
		}
	}

	public int maxalarmvalue
	{
		get
		{
			return this.maxAlarmValue;
		}
		set
		{
			this.maxAlarmValue = value;
		}
	}

	public int minalarmvalue
	{
		get
		{
			return this.minAlarmValue;
		}
		set
		{
			this.minAlarmValue = value;
		}
	}

	public int stepvalue
	{
		get
		{
			return this.stepValue;
		}
		set
		{
			this.stepValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this.tooltipText;
		}
		set
		{
			this.tooltipText = value;
		}
	}

	public string showname
	{
		get
		{
			return this.showName;
		}
		set
		{
			this.showName = value;
		}
	}

	[JsonPropertyName("unit")]
	public string Unit
	{
		get
		{
			return this.unitText;
		}
		set
		{
			this.unitText = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
}

/// <summary>
/// Holds three ints, a render context, an id and a Ray exactly as the constructor receives them.
/// Every field is public and mutable, so holders can change a binding after creation.
/// </summary>
internal sealed class ObjectBinding : IModelItem
{
	public RenderContext Geometry;

	public Ray Ray;

	public uint Id;

	public int First;

	public int Second;

	public int Third;

	public ObjectBinding(int first, int second, int third, RenderContext geometry, uint id, Ray ray)
	{
		this.Id = id;
		this.Geometry = geometry;
		this.Ray = ray;
		this.First = first;
		this.Second = second;
		this.Third = third;
	}
}

internal struct IndexedPair
{
	public int Id;

	public Point2D First;

	public Point2D Second;

	public IndexedPair(int id, Point2D first, Point2D second)
	{
		this.Id = id;
		this.First = first;
		this.Second = second;
	}

	/// <summary>
	/// The omitted second point defaults to Point2D.One.
	/// </summary>
	public IndexedPair(int id, Point2D first)
	{
		this.Id = id;
		this.First = first;
		this.Second = Point2D.One;
	}

	/// <summary>
	/// Both omitted points default to Point2D.One.
	/// </summary>
	public IndexedPair(int id)
	{
		this.Id = id;
		this.First = Point2D.One;
		this.Second = Point2D.One;
	}
}


internal partial struct LongVector
{
	public long X;

	public long Y;

	public int Occupant;

	/// <summary>
	/// Occupant is -1 when no occupant is passed. The early assignment gives every field a value
	/// before the constructor returns.
	/// </summary>
	public LongVector(long ox, long oy)
	{
		this.Occupant = -1;
		this.X = ox;
		this.Y = oy;
		this.Occupant = -1;
	}

	public LongVector(long ox, long oy, int occupant)
	{
		this.Occupant = -1;
		this.X = ox;
		this.Y = oy;
		this.Occupant = occupant;
	}

	/// <summary>
	/// c1 arrives as a copy, so the caller's vector is untouched, and the result keeps c1's
	/// Occupant while c2's is ignored. For example, (2,3, occupant 5) + (1,1, occupant 9) gives
	/// (3,4, occupant 5).
	/// </summary>
	public static LongVector operator +(LongVector c1, LongVector c2)
	{
		c1.X += c2.X;
		c1.Y += c2.Y;
		LongVector result = c1;

		return result;
	}

	public static LongVector operator -(LongVector c1, LongVector c2)
	{
		c1.X -= c2.X;
		c1.Y -= c2.Y;
		LongVector result = c1;

		return result;
	}

	/// <summary>
	/// For example, (3,4) gives 9 + 16 = 25. If either coordinate's magnitude goes beyond about 2.1
	/// billion, the sum of squares can exceed the range of long.
	/// </summary>
	public long LengthSquared()
	{
		ref LongVector ptr = ref this;

		long num = ptr.X * ptr.X
			+ ptr.Y * Y;
		
		long result = num;

		return result;
	}

	/// <summary>
	/// Computes the same value as LengthSquared, but takes the vector by ref so no copy is made.
	/// </summary>
	public static long SquaredLength(ref LongVector coordinate)
	{
		long num = coordinate.X
			* coordinate.X + coordinate.Y * coordinate.Y;

		long result = num;

		return result;
	}

	/// <summary>
	/// This overload builds a new vector, so the result's Occupant is -1. The ref overload below
	/// instead changes value1 in place and keeps its Occupant.
	/// </summary>
	public static void Subtract(ref LongVector value1, ref LongVector value2, out LongVector result)
	{
		result = new LongVector(value1.X - value2.X, value1.Y - value2.Y);
	}

	public static void Subtract(ref LongVector value1, ref LongVector value2)
	{
		value1.X -= value2.X;
		value1.Y -= value2.Y;
	}

	/// <summary>
	/// This overload builds a new vector, so the result's Occupant is -1. The ref overload below
	/// instead changes value1 in place and keeps its Occupant.
	/// </summary>
	public static void Add(ref LongVector value1, ref LongVector value2, out LongVector result)
	{
		result = new LongVector(value1.X + value2.X, value1.Y + value2.Y);
	}

	public static void Add(ref LongVector value1, ref LongVector value2)
	{
		value1.X += value2.X;
		value1.Y += value2.Y;
	}

	/// <summary>
	/// Gives the cross product of p1-p0 and q-p1. The sign shows which side of the p0→p1 direction
	/// q lies on, and 0 means the three points are collinear. For example, p0 (0,0), p1 (1,0), q
	/// (1,1) gives 1·1 − 0·0 = 1.
	/// </summary>
	public static long Orientation(ref LongVector p0, ref LongVector p1, ref LongVector q)
	{
		long num = (p1.X
			- p0.X) * (q.Y - p1.Y) - (p1.Y - p0.Y) * (q.X
			- p1.X);

		long result = num;

		return result;
	}

	/// <summary>
	/// Compares coordinates only and ignores Occupant.
	/// </summary>
	public bool IsSameAs(ref LongVector other)
	{
		ref LongVector ptr = ref this;
		
		if (ptr.X == other.X)
			return ptr.Y == other.Y;

		return false;
	}

	/// <summary>
	/// Returns true when each coordinate of this vector equals the other's or is exactly one less,
	/// so the test is not symmetric. For example, this (4,7) against other (5,8) gives true, but
	/// against (3,7) it gives false.
	/// </summary>
	public bool IsNear(ref LongVector other)
	{
		ref LongVector ptr = ref this;


		if (ptr.X == other.X || ptr.X == other.X - 1)
		{
			if (Y == other.Y || Y == other.Y - 1)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Places X and Y between three resource strings looked up by id. Occupant is not included.
	/// </summary>
	public override string ToString()
	{
		ref LongVector ptr = ref this;

		return ResourceStrings.GetString(1582502364) + ptr.X.ToString() + ResourceStrings.GetString(1582508260) + ptr.Y.ToString() + ResourceStrings.GetString(1582503700);
	}
}

internal sealed class ReadyHandler : CanvasBase
{
	/// <summary>
	/// Draws the number 3 in the theme's accent fill colour each time the canvas is drawn.
	/// </summary>
	protected override void DrawCanvas()
	{
		this.DrawNumber(3, ThemeConfig.GetAccentFillColor());
	}
}
