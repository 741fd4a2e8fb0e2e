/*
 * Attribute carrying a Required flag and a Description text, each backed by a private field.
 */
using System;

sealed class ActionAttribute : System.Attribute
{
    private bool _sw;

    private string _content;

    public bool Required { get => _sw; set => _sw = value; }

    public string Description { get => _content; set => _content = value; }
}
