using System;
using System.ComponentModel;

namespace FCore.pelleria
{
	/// <summary>
	/// Class for a custom user value stored along a printer
	/// </summary>
	[Serializable]
	public sealed class MachineCustomValues
	{
		//Standard values
		Guid _VId;
		Guid _VMachineId;
		string _VVariableName;
		int _VType;
		double _VMin;
		double _VMax;
		double _VStepsize;
		int _VDecimals;
		string _VDefaultValue;
		string _VDescription;
		bool _VArchived;
		string _VUnit;
		bool _VHidden;

		/// <summary>
		/// Id of setting
		/// </summary>
		public Guid Id
		{
			get { return _VId; }
			set { _VId = value; }
		}

		/// <summary>
		/// Id of Machine
		/// </summary>
		public Guid VMachineId
		{
			get { return _VMachineId; }
			set { _VMachineId = value; }
		}

		/// <summary>
		/// Name of variable
		/// </summary>
		public string VVariableName
		{
			get { return _VVariableName; }
			set { _VVariableName = value; }
		}


		/// <summary>
		/// Type of value as int
		/// </summary>
		public int VType
		{
			get { return _VType; }
			set { _VType = value; }
		}


		/// <summary>
		/// Absolute minmal value ( if type float or integer )
		/// </summary>
		public double VMin
		{
			get { return _VMin; }
			set { _VMin = value; }
		}

		/// <summary>
		/// Absolut maximal value ( if type float or integer )
		/// </summary>
		public double VMax
		{
			get { return _VMax; }
			set { _VMax = value; }
		}

		/// <summary>
		/// Stepsize of value ( if type float or integer )
		/// </summary>
		public double VStepsize
		{
			get { return _VStepsize; }
			set { _VStepsize = value; }
		}

		/// <summary>
		/// Count of decimals to display of value ( if type float )
		/// </summary>
		public int VDecimals
		{
			get { return _VDecimals; }
			set { _VDecimals = value; }
		}

		/// <summary>
		/// Default value ( as string )
		/// </summary>
		public string VDefaultValue
		{
			get { return _VDefaultValue; }
			set { _VDefaultValue = value; }
		}

		/// <summary>
		/// A description of the value
		/// </summary>
		public string VDescription
		{
			get { return _VDescription; }
			set { _VDescription = value; }
		}

		/// <summary>
		/// Archived flag ( if value is archieved )
		/// </summary>
		public bool VArchived
		{
			get { return _VArchived; }
			set { _VArchived = value; }
		}

		/// <summary>
		/// Unit of value ( if type float or int )
		/// </summary>
		public string VUnit
		{
			get { return _VUnit; }
			set { _VUnit = value; }
		}

		/// <summary>
		/// Hides the value
		/// </summary>
		public bool VHidden
		{
			get { return _VHidden; }
			set { _VHidden = value; }	
		}

		/// <summary>
		/// Helper function to return the type as enum
		/// </summary>
		/// <returns></returns>
		public CustomValueType GetValueType()
		{
			// No range check is made: a stored VType that matches no CustomValueType member is
			// still returned, cast as is.
			return (CustomValueType)VType;
		}

		/// <summary>
		///Copy this value to a new machine
		/// </summary>
		/// <param name="machineId">Machine id of new machine</param>
		/// <returns></returns>
		public MachineCustomValues CloneForMachine(Guid machineId)
		{
			// A shallow copy is enough because every field is a value type or a string. The copy
			// then gets its own id so it does not share the source record's id.
			MachineCustomValues newValue = (MachineCustomValues)this.MemberwiseClone();

			newValue.VMachineId = machineId;
			newValue.Id = Guid.NewGuid();

			return newValue;
		}

		/// <summary>
		/// Helper to return DefaultValue as float
		/// </summary>
		/// <param name="OutFloat"></param>
		/// <returns>True when the default value could be parsed as float</returns>
		public bool TryParseDefaultFloat(out float OutFloat)
		{
			// The invariant culture makes "2.5" parse to 2.5 under any UI locale, while "2,5" does
			// not. The Float style also accepts a sign, surrounding spaces and exponents, so
			// "2.5e1" gives 25. A null default returns false with OutFloat 0.
			return  float.TryParse(VDefaultValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out OutFloat);
		}
	}
}
