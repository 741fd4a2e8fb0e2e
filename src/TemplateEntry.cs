/*
 * Holds a template's slug and category and builds text from them: a qualified name for one entry,
 * or a joined listing for many.
 */
using System.Collections.Generic;

public sealed class TemplateEntry {
    private string slug;
    private string category;

    public TemplateEntry(string name, string entryCategory) {
        // The slug is the name with one fixed substring removed, then lower-cased.
        SetSlug(name.Replace(EncodedStringTable.LookupString(-2032509585), string.Empty).ToLower());
        SetCategory(entryCategory);
    }

    public string GetSlug() {
        return slug;
    }

    public void SetSlug(string value) {
        slug = value;
    }

    public string GetCategory() {
        return category;
    }

    public void SetCategory(string value) {
        category = value;
    }

    public string BuildQualifiedName() {
        // Only the first slug occurrence is lower-cased here, so a slug set through SetSlug keeps
        // its original case in the later two.
        return GetSlug().ToLower()
            + EncodedStringTable.LookupString(-2032505143)
            + GetCategory()
            + EncodedStringTable.LookupString(-2032505149)
            + GetSlug()
            + EncodedStringTable.LookupString(-2032505131)
            + GetSlug();
    }

    public static string JoinEntries(List<TemplateEntry> entries) {
        // An empty list yields just this header.
        string result = LocalizedStrings.ray() + EncodedStringTable.LookupString(-2032505559);
        foreach (TemplateEntry entry in entries) {
            result = result + EncodedStringTable.LookupString(-2032505537) + entry.GetSlug() + EncodedStringTable.LookupString(-2032512806);
        }

        return result;
    }
}
