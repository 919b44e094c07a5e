/// <summary>
/// Names of sound effects, numbered from zero in the order declared.
/// </summary>
public enum SFX
{
	Back,
	Validate,
	Rollover,
	Volume,
	LogoFlight,
	LogoCrash,
	ChangeCar
}
