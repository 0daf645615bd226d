// Stand-in for BuglyAgent (Bugly crash reporting): only named in typeof.
public static class BuglyAgent { }
