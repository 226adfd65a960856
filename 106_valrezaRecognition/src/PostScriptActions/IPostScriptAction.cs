namespace valreza.Recognition.PostScriptActions
{
	/// <summary>
	/// Interface for postprocess scriptactions.
	/// The recognition manager will execute all actions of this type after each manager run.
	/// Use this kind of actions to do some post recognition evaluation or notifications.
	/// </summary>
	public interface IPostScriptAction : IRecognitionObject
	{
		#region Methods

		/// <summary>
		/// Executes the specific post process action.
		/// </summary>
		void Process();

		#endregion Methods
	}
}
