// Stand-in for RSG (the C-Sharp-Promise library's namespace): SplashServerBackup and LoginServerBackup
// say `using RSG;` but use nothing from it. A namespace exists for the compiler only with a type in it,
// so it holds one empty marker class.
namespace RSG { public static class StandIn { } }
