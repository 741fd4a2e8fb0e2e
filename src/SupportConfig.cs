/// <summary>
/// Plain settings bag for one support configuration. It holds a visibility flag, a name and
/// material string, separate settings objects for the top, middle, bottom and raft parts, and
/// general generation parameters exposed as support_general_para. Each property reads and writes
/// its backing field directly, with no validation, copying or defaults, so an unset section stays
/// null until it is assigned.
/// </summary>
sealed class SupportConfig
{
    private bool visible_;

    public bool visible
    {
        get { return visible_; }
        set { visible_ = value; }
    }

    private string name_;

    public string Name
    {
        get { return name_; }
        set { name_ = value; }
    }

    private string material_;

    public string material
    {
        get { return material_; }
        set { material_ = value; }
    }

    private TopSupportInfo top_support_;



    public TopSupportInfo top_support
    {
        get { return top_support_; }

        set { top_support_ = value; }
    }

    private SupportMiddleSettings middle_support_;

    public SupportMiddleSettings middle_support
    {
        get { return middle_support_; }
        set { middle_support_ = value; }
    }

    private SupportSettings bottom_support_;

    public SupportSettings bottom_support
    {
        get { return bottom_support_; }
        set { bottom_support_ = value; }
    }

    private RaftSettings raft_support_;

    public RaftSettings raft_support
    {
        get { return raft_support_; }
        set { raft_support_ = value; }
    }

    private SupportGenSet support_global_set_;

    public SupportGenSet support_general_para

    {
        get { return support_global_set_; }
        set { support_global_set_ = value; }
    }

}
