namespace valreza.Learning.RemotingServer
{
	/// <summary>
	/// The .NET Remoting contract of the learning tool: a caller launches the learning form, hands it files and closes it.
	/// </summary>
	public interface IRemoteControl
	{
		void Launch(RemotingArguments args);

		void Close();

		void LoadFile(RemotingArguments args);

		void ShutdownServer();
	}
}
