// Stand-in for the Android app-presence check (CheckURLExists): no other app is installed here, so the answer is always false; not the vendor's code.

public static class CheckURLExists
{
    public static bool AndroidAppInstalled(string bundleId) { return false; }
}
