/*
 * Safety feature choices: LW, Mandown, Shake and NoMovements.
 */
namespace GartaRo
{
	public enum TypeTeloSelectSafety
	{
		LW, 
		Mandown, 
		Shake, 
		NoMovements
	}
}
