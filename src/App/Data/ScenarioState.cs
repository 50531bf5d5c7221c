namespace App.Data
{
    /// <summary>
    /// The states Controller.PlayScenario passes through, in its order; Loading, the first, is the
    /// Model's starting state.
    /// </summary>
    public enum ScenarioState
    {
        Loading,
        StartMenu,
        Initialization,
        WaitingForNod,
        MovingToGameplay,
        Gameplay,
        MovingToExit,
        Completed,
        Feedback
    }
}
