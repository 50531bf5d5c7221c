using UnityEngine;

namespace Components.ParticleScaler
{
    public class AnimatorScaleParameters : IScaleParameters
    {
        private ParticleAnimator _animator;

        private Vector3 _defaultForce;
        private Vector3 _defaultRndForce;
        private float _defaultSizeGrow;

        private Vector3 _kForce;
        private Vector3 _kRndForce;

        private bool _enableSizeGrow = true;

        public AnimatorScaleParameters(ParticleAnimator animator)
        {
            _animator = animator;

            _defaultForce = _animator.force;
            _defaultRndForce = _animator.rndForce;
            _defaultSizeGrow = _animator.sizeGrow;

            var scale = _animator.transform.lossyScale;

            // Forces are accelerations in world units, so they follow world x scale like the
            // emitter's velocities. sizeGrow is a share of the particle's own size and needs no
            // scaling.
            _kForce = _defaultForce / scale.x;
            _kRndForce = _defaultRndForce / scale.x;
        }

        /// <summary>
        /// Off stops particles growing (sizeGrow 0); on gives back the constructor-time sizeGrow.
        /// Takes effect at once.
        /// </summary>
        public bool EnableSizeGrow
        {
            get
            {
                return _enableSizeGrow;
            }

            set
            {
                _enableSizeGrow = value;
                _animator.sizeGrow = _enableSizeGrow ? _defaultSizeGrow : 0;
            }
        }

        /// <summary>
        /// Restores constructor-time values, whatever the current world scale is, and turns size
        /// growth back on.
        /// </summary>
        public void RevertParameters()
        {
            _animator.force = _defaultForce;
            _animator.rndForce = _defaultRndForce;
            EnableSizeGrow = true;
        }

        public void UpdateParameters()
        {
            var scale = _animator.transform.lossyScale;
            _animator.force = _kForce * scale.x;
            _animator.rndForce = _kRndForce * scale.x;
        }
    }
}
