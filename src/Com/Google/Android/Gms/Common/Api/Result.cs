using sly = System;

// ReSharper disable once InconsistentNaming
namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// A result type carrying a Status. ResultCallback accepts only these types.
    /// </summary>
    public interface Result
    {
        Status getStatus();
    }
}
