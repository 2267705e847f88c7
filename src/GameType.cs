/// <summary>
/// Lists the two game modes, Arcade and Career.
/// </summary>
public enum GameType { Arcade, Career }
