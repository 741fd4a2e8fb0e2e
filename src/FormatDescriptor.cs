/*
 * Parses a tag into kind, payload and operand strings and computes totalSize from a fixed table of
 * type names. The second part is the kind. For one particular kind, the third and fourth parts are
 * two operand types and their sizes are added. For any other kind, the size comes from the kind
 * itself. header and index are left at their defaults by the constructor.
 */
using System;

internal sealed class FormatDescriptor
{
    public int totalSize;
    public string header = string.Empty;
    public string kind = string.Empty;
    public string firstOperand = string.Empty;
    public string secondOperand = string.Empty;
    public string payload = string.Empty;
    public int index;
    public FormatDescriptor(string tag)
    {
        // Tags are split on the separator of the element lines (ParsedRecord) with empty parts removed. Fewer than 3 parts leaves totalSize 0
        // and all strings empty.
        string[] tagsplit = tag.Split(new string[] { EncodedStringTable.LookupString(-2032513257) }, StringSplitOptions.RemoveEmptyEntries);
        if (tagsplit.Length >= 3)
        {
            // payload keeps the third part for every kind, so for the paired kind it equals
            // firstOperand.
            this.payload = tagsplit[2];
            this.kind = tagsplit[1];

            if (this.kind.Equals(EncodedStringTable.LookupString(-2032618497)))
            {
                this.firstOperand = tagsplit[2];
                this.secondOperand = tagsplit[3];
                // For example, operands of sizes 4 and 2 give totalSize 6.
                this.totalSize = this.GetTypeSize(this.firstOperand) + this.GetTypeSize(this.secondOperand);
            }
            else
            {
                this.totalSize = this.GetTypeSize(this.kind);
            }
        }
    }

    /// <summary>
    /// Maps a type name to a size of 1, 2, 4 or 8; any unmatched name yields 0 and so adds nothing
    /// to totalSize.
    /// </summary>
    private int GetTypeSize(string s)
    {
        if (s.Equals(EncodedStringTable.LookupString(-2032430404)))
        {
            return 4;
        }
        if (s.Equals(EncodedStringTable.LookupString(-2032618510)))
        {
            return 1;
        }
        if (s.Equals(EncodedStringTable.LookupString(-2032618555)))
        {
            return 1;
        }
        if (s.Equals(EncodedStringTable.LookupString(-2032618535)))
        {
            return 2;
        }
        if (s.Equals(EncodedStringTable.LookupString(-2032618963)))
        {
            return 2;
        }
        if (s.Equals(EncodedStringTable.LookupString(-2032430416)))
        {
            return 4;
        }
        if (s.Equals(EncodedStringTable.LookupString(-2032618974)))
        {
            return 4;
        }
        if (s.Equals(EncodedStringTable.LookupString(-2032618601)))
        {
            return 8;
        }
        return 0;
    }
}
