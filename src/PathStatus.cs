/// <summary>Outcome of a support path search step (and the kind of element a path ends on).</summary>
public enum PathStatus
{
    good_downward_support = 0,
    downward_support_safe = 1,
    still_strong_supporter = 2,
    force_support_to_model = 3,
    cant_move_up_support_bottom_the_closest_split = 4,
    no_support_to_structure = 5,
    // The kinds the path's Apply reads are the planner's outcomes under other names.
    Base = still_strong_supporter,
    Model = downward_support_safe,
    Support = good_downward_support,
    Outline = 9,
    Oparea = 10,
}
