/*
 * Keeps a particle emitter's sizes and velocities in step with its world scale. The constructor
 * records the current values and their ratios to world x scale, UpdateParameters multiplies those
 * ratios by the scale it reads now, and RevertParameters puts back the recorded values.
 */
using UnityEngine;

namespace Components.ParticleScaler
{
    public class EmitterScaleParameters : IScaleParameters
    {
        private ParticleEmitter _emitter;

        private float _defaultMinSize;
        private float _defaultMaxSize;
        private Vector3 _defaultWorldVelocity;
        private Vector3 _defaultLocalVelocity;
        private Vector3 _defaultRndVelocity;

        private float _kMinSize;
        private float _kMaxSize;
        private Vector3 _kWorldVelocity;
        private Vector3 _kLocalVelocity;
        private Vector3 _kRndVelocity;

        /// <summary>
        /// Must be constructed while the emitter holds its reference values; a world x scale of 0
        /// here makes the ratios infinite or NaN.
        /// </summary>
        public EmitterScaleParameters(ParticleEmitter emitter)
        {
            _emitter = emitter;

            _defaultMinSize = _emitter.minSize;
            _defaultMaxSize = _emitter.maxSize;
            _defaultWorldVelocity = _emitter.worldVelocity;
            _defaultLocalVelocity = _emitter.localVelocity;
            _defaultRndVelocity = _emitter.rndVelocity;

            // Only x is read, so scaling on y or z leaves the results unchanged.
            var scale = _emitter.transform.lossyScale;

            // Sizes and velocities are kept as ratios against world x scale, as the renderer's
            // values are: maxSize 2 at scale.x 4 gives 0.5, so scale.x 8 later yields 4. Energy
            // is a lifetime in seconds and does not change with scale.
            _kMinSize = _defaultMinSize / scale.x;
            _kMaxSize = _defaultMaxSize / scale.x;
            _kWorldVelocity = _defaultWorldVelocity / scale.x;
            _kLocalVelocity = _defaultLocalVelocity / scale.x;
            _kRndVelocity = _defaultRndVelocity / scale.x;
        }

        /// <summary>
        /// Ignores the current scale entirely.
        /// </summary>
        public void RevertParameters()
        {
            _emitter.minSize = _defaultMinSize;
            _emitter.maxSize = _defaultMaxSize;
            _emitter.worldVelocity = _defaultWorldVelocity;
            _emitter.localVelocity = _defaultLocalVelocity;
            _emitter.rndVelocity = _defaultRndVelocity;
        }

        public void UpdateParameters()
        {
            // The scale is read on each call, so call this after every scale change; nothing here
            // watches the transform.
            var scale = _emitter.transform.lossyScale;
            _emitter.minSize = _kMinSize * scale.x;
            _emitter.maxSize = _kMaxSize * scale.x;
            _emitter.worldVelocity = _kWorldVelocity * scale.x;
            _emitter.localVelocity = _kLocalVelocity * scale.x;
            _emitter.rndVelocity = _kRndVelocity * scale.x;
        }
    }
}
