public class aqs
{
}
