/// <summary>
/// Three tournament kinds, Special, Free and RewardTournament, numbered 0 to 2.
/// </summary>
public enum TournamentMode {
  Special,
  Free,
  RewardTournament
}
