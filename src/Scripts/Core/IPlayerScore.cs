// The score a player earned in a game; read by AbstractGameManager.Lost for the game-over tally.
public interface IPlayerScore {
    int GetScore();
    int GetTickets();
}
