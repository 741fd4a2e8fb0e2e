using System.Windows.Forms;

/// <summary>
/// Plain holder for one numeric input's settings. Setters store any value: nothing keeps
/// currentvalue within minvalue and maxvalue, orders the alarm limits, or rejects a zero step.
/// </summary>
internal sealed class ParameterSetting3
{
	private string jhh;

	private int jhi;

	private int jhj;

	private int jhk;

	private int jhl;

	private int jhm;

	private int jhn;

	private int jho;

	private string jhp;

	private string jhq;

	private string jhr;

	/// <summary>
	/// Both flags start false and the strings null, so a fresh instance is hidden and disabled
	/// until set.
	/// </summary>
	private bool jhs;

	private bool jht;

	/// <summary>
	/// 文本框类型
	/// </summary>
	public string ParameterType
	{
		get
		{
			return jhh;
		}
		set
		{
			jhh = value;
		}
	}

	/// <summary>
	/// 现值
	/// </summary>
	public int currentvalue
	{
		get
		{
			return jhi;
		}
		set
		{
			jhi = value;
		}
	}

	/// <summary>
	/// 默认值
	/// </summary>
	public int defaultvalue
	{
		get
		{
			return jhj;
		}
		set
		{
			jhj = value;
		}
	}

	/// <summary>
	/// 最大值
	/// </summary>
	public int maxvalue
	{
		get
		{
			return jhk;
		}
		set
		{
			jhk = value;
		}
	}

	/// <summary>
	/// 最小值
	/// </summary>
	public int minvalue
	{
		get
		{
			return jhl;
		}
		set
		{
			jhl = value;
		}
	}

	/// <summary>
	/// 最大警报值
	/// </summary>
	public int maxalarmvalue
	{
		get
		{
			return jhm;
		}
		set
		{
			jhm = value;
		}
	}

	/// <summary>
	/// 最小警报值
	/// </summary>
	public int minalarmvalue
	{
		get
		{
			return jhn;
		}
		set
		{
			jhn = value;
		}
	}

	/// <summary>
	/// 步长值
	/// </summary>
	public int stepvalue
	{
		get
		{
			return jho;
		}
		set
		{
			jho = value;
		}
	}

	/// <summary>
	/// 工具提示
	/// </summary>
	public string tooltip
	{
		get
		{
			return jhp;
		}
		set
		{
			jhp = value;
		}
	}

	/// <summary>
	/// 显示名称
	/// </summary>
	public string showname
	{
		get
		{
			return jhq;
		}
		set
		{
			jhq = value;
		}
	}

	/// <summary>
	/// 单位
	/// </summary>
	public string Unit
	{
		get
		{
			return jhr;
		}
		set
		{
			jhr = value;
		}
	}

	/// <summary>
	/// 文本框可见属性
	/// </summary>
	public bool visible
	{
		get
		{
			return jhs;
		}
		set
		{
			jhs = value;
		}
	}

	/// <summary>
	/// 文本框启用属性
	/// </summary>
	public bool enable
	{
		get
		{
			return jht;
		}
		set
		{
			jht = value;
		}
	}
}
