/*
 * Holds one project's saved state as plain get/set properties over private fields. The property
 * names, such as create_time, current_support and printerinfo, are lowercase or snake_case and
 * differ from the field names. No property adds checks or defaults, so each list stays null until
 * it is assigned. The code does not tie the three current_* integers to the material, support or
 * magic lists, and it does not check their range.
 */
using System.Collections.Generic;

internal sealed class ProjectFileRecord {
    private string createTime;
    private string projectId;
    private string projectVersion;
    private PrintSettings printerInfo;
    private int currentSupport;
    private int currentMaterial;
    private int currentMagic;
    private List<SliceGroup> materials;
    private List<SupportConfig> supports;
    /// <summary>
    /// Unlike the typed material and support lists, magic holds untyped objects.
    /// </summary>
    private List<object> magics;
    public string create_time {
        get {
            return createTime;
        }
        set {
            createTime = value;
        }
    }
    public string Id {
        get {
            return projectId;
        }
        set {
            projectId = value;
        }
    }
    public string version {
        get {
            return projectVersion;
        }
        set {
            projectVersion = value;
        }
    }
    public PrintSettings printerinfo {
        get {
            return printerInfo;
        }
        set {
            printerInfo = value;
        }
    }
    public int current_support {
        get {
            return currentSupport;
        }
        set {
            currentSupport = value;
        }
    }
    public int current_material {
        get {
            return currentMaterial;
        }
        set {
            currentMaterial = value;
        }
    }
    public int current_magic {
        get {
            return currentMagic;
        }
        set {
            currentMagic = value;
        }
    }
    public List<SliceGroup> material {
        get {
            return materials;
        }
        set {
            materials = value;
        }
    }
    public List<SupportConfig> support {
        get {
            return supports;
        }
        set {
            supports = value;
        }
    }
    public List<object> magic {
        get {
            return magics;
        }
        set {
            magics = value;
        }
    }
}
