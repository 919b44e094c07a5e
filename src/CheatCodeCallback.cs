/// <summary>
/// Takes a matched code's integer value; CheatCodes chains these handlers with += and -=.
/// </summary>
public delegate void CheatCodeCallback(int nCode);
