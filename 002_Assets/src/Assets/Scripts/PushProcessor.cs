// Флаг пришедшего приглашения (пуш или сервис сообщений FBFakePush): тот же, что читает MasterNetwork через AndroidPushReceiver
public class PushProcessor
{
	public static bool isPushReceived
	{
		get { return AndroidPushReceiver.isPushReceived; }
		set { AndroidPushReceiver.isPushReceived = value; }
	}
}
