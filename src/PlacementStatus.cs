/// <summary>Outcome of placing one part while nesting.</summary>
internal enum PlacementStatus
{
    None,
    Placed,
    NoContact,
    TooLarge,
    InvalidKind,
}
