// Stand-in declarations for SDK types that the first commit's plug-in files name and nothing runs
// (Play Games native client, Google Play services stats, the Fingers gesture library). Empty on
// purpose: they exist only so those files compile.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { }

    public class PlayerStats { }

    public enum Gravity { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }

    public class TokenClient { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<R> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}

namespace DigitalRubyShared
{
    public class GestureRecognizer { }

    public class GestureTouch { }
}
