/// <summary>
/// Integer constants: ranks Bronze to Diamond numbered 0–3, and rank states where None (-1) lies
/// outside NrOfRankStates.
/// </summary>
public class Ranks {
    public const int Bronze = 0;
    public const int Silver = 1;
    public const int Gold = 2;
    public const int Diamond = 3;

    public const int NrOfRanks = 4;
}

public class Rank_States {
    public const int None = -1;
    public const int Once = 0;
    public const int Cleared = 1;
    public const int Complete = 2;

    public const int NrOfRankStates = 3;
}
