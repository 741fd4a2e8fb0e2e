using System.Collections.Generic;

/// <summary>
/// Plain holder for a choice input. Setters accept any value; currentvalue and defaultvalue are not
/// checked against valuelist.
/// </summary>
internal sealed class SelectableParameter
{
	private string jhu;

	private int jhv;

	private int jhw;

	private string jhx;

	private string jhy;

	private bool jhz;

	private bool jia;

	/// <summary>
	/// Both lists start null, and nothing keeps showlist and valuelist the same length.
	/// </summary>
	private List<object> jib;

	private List<object> jic;

	/// <summary>
	/// 文本框类型
	/// </summary>
	public string ParameterType
	{
		get
		{
			return jhu;
		}
		set
		{
			jhu = value;
		}
	}

	/// <summary>
	/// 现值
	/// </summary>
	public int currentvalue
	{
		get
		{
			return jhv;
		}
		set
		{
			jhv = value;
		}
	}

	/// <summary>
	/// 默认值
	/// </summary>
	public int defaultvalue
	{
		get
		{
			return jhw;
		}
		set
		{
			jhw = value;
		}
	}

	/// <summary>
	/// 工具提示
	/// </summary>
	public string tooltip
	{
		get
		{
			return jhx;
		}
		set
		{
			jhx = value;
		}
	}

	/// <summary>
	/// 显示名称
	/// </summary>
	public string showname
	{
		get
		{
			return jhy;
		}
		set
		{
			jhy = value;
		}
	}

	/// <summary>
	/// 文本框可见属性
	/// </summary>
	public bool visible
	{
		get
		{
			return jhz;
		}
		set
		{
			jhz = value;
		}
	}

	/// <summary>
	/// 文本框启用属性
	/// </summary>
	public bool enable
	{
		get
		{
			return jia;
		}
		set
		{
			jia = value;
		}
	}

	/// <summary>
	/// 显示值的列表
	/// </summary>
	public List<object> showlist
	{
		get
		{
			return jib;
		}
		set
		{
			jib = value;
		}
	}

	/// <summary>
	/// 取值列表
	/// </summary>
	public List<object> valuelist
	{
		get
		{
			return jic;
		}
		set
		{
			jic = value;
		}
	}
}
