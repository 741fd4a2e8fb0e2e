public class ActionState
{
}
