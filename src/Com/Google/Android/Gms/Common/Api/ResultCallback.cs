using sly = System;

// ReSharper disable once InconsistentNaming
namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// R must implement Result, so getStatus is always available on the delivered value.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}
