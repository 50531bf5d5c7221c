namespace Components.ParticleScaler
{
    /// <summary>
    /// The scale-dependent values of one particle component.
    /// </summary>
    public interface IScaleParameters
    {
        /// <summary>
        /// Sets the values for the component's current world scale.
        /// </summary>
        void UpdateParameters();

        /// <summary>
        /// Restores the values the component had when the parameters were made.
        /// </summary>
        void RevertParameters();
    }
}
