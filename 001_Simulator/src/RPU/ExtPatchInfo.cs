/*
 * Callback that looks up a key path, returning a bool and giving version, size and directory.
 */
namespace RPU
{
	public delegate bool ExtPatchInfo(string keyPath, out float version, out int size, out string versionDir);
}
