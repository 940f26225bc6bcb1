namespace TransformMessaging
{
	/// <summary>
	/// Receives the messages that Transform.Send delivers to its object.
	/// </summary>
	public interface IListener
	{
		void Receive (string messageId);
	}
}
