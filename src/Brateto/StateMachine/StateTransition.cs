namespace Brateto.StateMachine {
    /// <summary>
    /// Decides what happens when a transition is requested while another is still pending.
    /// </summary>
    public enum StateTransition {
        Overwrite,    // allow to overwrite transition state
        Safe,       // keep the existing transition state
    }
} // namespace Brateto.StateMachine
