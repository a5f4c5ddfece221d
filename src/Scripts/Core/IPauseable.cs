// Something a game pauses and resumes (AbstractGameManager.AddPauseable).
public interface IPauseable {
    void Pause();
    void Resume();
}
