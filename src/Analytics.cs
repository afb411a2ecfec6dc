/// <summary>
/// Carries analytics events over the game messenger. An AnalyticsMessage holds a category, action,
/// label, numeric value and one key/value pair. The Analytics component starts Google Analytics
/// tracking in Awake, subscribes in Start, and forwards each received message unchanged to
/// SendEvent.
/// </summary>
public class AnalyticsMessage
{
	public string mCategory;
	public string mAction;
	public string mLabel;
	public long mLongValue;
	public string mKey;
	public string mValue;

	public AnalyticsMessage(string category, string action, string label, int longVal = 0, string key = "", string value = "")
	{
		mCategory = category;
		mAction = action;
		mLabel = label;
		mLongValue = longVal;
		mKey = key;
		mValue = value;
	}
}

public class Analytics : UnityEngine.MonoBehaviour, IHandle<AnalyticsMessage>
{
	void Awake()
	{
		// Unity runs Awake before Start, so tracking is already started by the time this component
		// subscribes and can receive a message.
		SA_Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
	}

	// Use this for initialization
	void Start ()
	{
		Game.Messenger.Subscribe(this);
	}

	void OnDestroy()
	{
		Game.Messenger.Unsubscribe(this);
	}

	public void Handle(AnalyticsMessage msg)
	{
		SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(msg.mCategory,
			 													msg.mAction,
														   		msg.mLabel,
					                                       		msg.mLongValue,
					                                       		msg.mKey,
					                                       		msg.mValue);
	}
}
