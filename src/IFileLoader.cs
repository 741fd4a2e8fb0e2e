/*
 * Loads files of a given item kind into a validation result, validates, and registers named types
 * with a closed handler.
 */
#nullable enable
using System;

internal interface IFileLoader
{
    void LoadFile(string path, ItemKind kind, ValidationResult result);
    void Validate(ValidationResult result);
    void Register(string name, Type type, bool modal, EventHandler closedHandler);
}
