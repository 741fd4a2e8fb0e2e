internal static class FileLauncher
{
}
