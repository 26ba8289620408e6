namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// Names a hint or a help tip; tokens with the same Name stand for the same hint.
	/// </summary>
	public class HintToken
	{
		public string Name { get; set; }
	}
}
