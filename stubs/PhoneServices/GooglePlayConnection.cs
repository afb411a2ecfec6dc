// Stand-in for the phone-services plug-in's Google Play sign-in (global namespace): GooglePlayConnection,
// GooglePlayConnectionResult, GPConnectionState, GP_ConnectionResultCode. Sign-in connects on this machine
// (the result arrives on the next frame) unless a test sets GooglePlayConnection.RefuseSignIn.
using System;
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_CONNECTED, STATE_CONNECTING, STATE_DISCONNECTED }
public enum GP_ConnectionResultCode { SUCCESS, SIGN_IN_FAILED }

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;

    public GooglePlayConnectionResult(GP_ConnectionResultCode resultCode) { code = resultCode; }

    public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    /// <summary>Test switch: while true, sign-in attempts are refused (SIGN_IN_FAILED result).</summary>
    public static bool RefuseSignIn;

    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    public static event Action ActionPlayerDisconnected;
    public static event Action<GPConnectionState> ActionConnectionStateChanged;

    static GooglePlayConnection()
    {
        // A new start in the same process begins without the last one's listeners.
        PlayerRuntime.Resetting += () => { ActionConnectionResultReceived = null; ActionPlayerDisconnected = null; ActionConnectionStateChanged = null; };
    }

    private GPConnectionState mState = GPConnectionState.STATE_DISCONNECTED;

    public static GPConnectionState State
    {
        get { GooglePlayConnection c = Existing; return c != null ? c.mState : GPConnectionState.STATE_DISCONNECTED; }
    }

    public void Connect()
    {
        if (mState == GPConnectionState.STATE_CONNECTED || mState == GPConnectionState.STATE_CONNECTING)
        {
            PlayerRuntime.Print("sign-in: already " + (mState == GPConnectionState.STATE_CONNECTED ? "connected" : "connecting"));
            return;
        }
        bool refuse = RefuseSignIn;
        PlayerRuntime.Print("sign-in: connecting");
        SetState(GPConnectionState.STATE_CONNECTING);
        // No Google Play service is contacted. The posted action settles the attempt from
        // RefuseSignIn as it was read when Connect ran, whereas the plug-in waits for the phone's
        // Play services to answer.
        PluginQueue.Post(this, () =>
        {
            if (mState != GPConnectionState.STATE_CONNECTING) return;
            PlayerRuntime.Print(refuse ? "sign-in: refused" : "sign-in: connected");
            SetState(refuse ? GPConnectionState.STATE_DISCONNECTED : GPConnectionState.STATE_CONNECTED);
            if (ActionConnectionResultReceived != null)
                ActionConnectionResultReceived(new GooglePlayConnectionResult(refuse ? GP_ConnectionResultCode.SIGN_IN_FAILED : GP_ConnectionResultCode.SUCCESS));
        });
    }

    public void Disconnect()
    {
        PlayerRuntime.Print("sign-in: disconnected");
        SetState(GPConnectionState.STATE_DISCONNECTED);
        if (ActionPlayerDisconnected != null) ActionPlayerDisconnected();
    }

    private void SetState(GPConnectionState state)
    {
        mState = state;
        if (ActionConnectionStateChanged != null) ActionConnectionStateChanged(state);
    }
}
