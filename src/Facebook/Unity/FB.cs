/*
 * Declares the Facebook result and Unity-hiding callback delegates, plus an internal enum of
 * platforms.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void HideUnityDelegate(bool isUnityShown);

    internal enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer,
    }
}
