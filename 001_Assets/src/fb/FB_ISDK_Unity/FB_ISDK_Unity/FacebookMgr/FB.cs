/*
 * Declares Facebook.Unity's delegates, platform and HTTP enums, and result interfaces. Each result
 * interface extends IResult and adds the fields for one kind of response, such as an access token,
 * a share post id or app request recipients.
 */
namespace Facebook.Unity
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The IResult constraint lets one delegate type carry any specific result interface, for
    /// example FacebookDelegate&lt;ILoginResult&gt;.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T: IResult;

    internal enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer
    }

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppLinkResult : IResult
    {
        IDictionary<string, object> Extras { get; }

        string Ref { get; }

        string TargetUrl { get; }

        string Url { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }

        UnityEngine.Texture2D Texture { get; }
    }

    public interface IGroupCreateResult : IResult
    {
        string GroupId { get; }
    }

    /// <summary>
    /// Being internal, CallbackId is visible only inside this assembly.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    /// <summary>
    /// These members are shared by every result: whether the user cancelled, an error text, the raw
    /// response and its parsed dictionary.
    /// </summary>
    public interface IResult
    {
        bool Cancelled { get; }

        string Error { get; }

        string RawResult { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public delegate void InitDelegate();

    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }

    public enum ShareDialogMode
    {
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }
}
