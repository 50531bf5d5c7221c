/*
 * Keeps a legacy ParticleRenderer's lengthScale and velocityScale proportional to its transform's
 * world x scale. The constructor records the starting values and their ratio to lossyScale.x;
 * UpdateParameters reapplies those ratios to the current scale, and RevertParameters restores the
 * starting values.
 */
using UnityEngine;

namespace Components.ParticleScaler
{
    public class RendererScaleParameters : IScaleParameters
    {
        private ParticleRenderer _renderer;

        private float _defaultLengthScale;
        private float _defaultVelocityScale;
        private Vector3 _defaultVelocity;

        private float _kLengthScale;
        private float _kVelocityScale;

        public RendererScaleParameters(ParticleRenderer renderer)
        {
            _renderer = renderer;

            var lengthScale = _renderer.lengthScale;
            var velocityScale = _renderer.velocityScale;
            var scale = _renderer.transform.lossyScale;

            // Ratio to world x scale: lengthScale 2 at x 0.5 stores 4, so x 1 later gives 4.
            _kLengthScale = lengthScale / scale.x;
            _kVelocityScale = velocityScale / scale.x;

            _defaultLengthScale = lengthScale;
            _defaultVelocityScale = velocityScale;
        }

        public void RevertParameters()
        {
            _renderer.lengthScale = _defaultLengthScale;
            _renderer.velocityScale = _defaultVelocityScale;
        }

        public void UpdateParameters()
        {
            var scale = _renderer.transform.lossyScale;
            _renderer.lengthScale = _kLengthScale * scale.x;
            _renderer.velocityScale = _kVelocityScale * scale.x;
        }
    }
}
