/*
 * Settings menu choices, including Exit, Back, Logs, Language and TTS.
 */
namespace GartaRo
{
	public enum TypeTeloSelectSettings
	{
		Exit, 
		Settings, 
		Back, 
		Logs, 
		Language,
		TTS
	}
}
