/*
 * Wraps every legacy particle emitter, animator and renderer under this object in scale-tracking
 * parameters and drives them together. Initialize must run first: it builds the list the other
 * methods iterate and records the starting localScale. UpdateEmitters makes each wrapper follow
 * the current scale; Revert restores both.
 */
using UnityEngine;
using System.Collections.Generic;
using Components.ParticleScaler;


public class ParticleScaler : MonoBehaviour
{
    private List<IScaleParameters> _nodes;

    private Vector3 _defaultScale;

    public void Initialize()
    {
        _nodes = new List<IScaleParameters>();

        var scaleEmitters = GetComponentsInChildren<ParticleEmitter>();
        foreach (var node in scaleEmitters)
        {
            _nodes.Add(new EmitterScaleParameters(node));
        }

        var scaleAnimators = GetComponentsInChildren<ParticleAnimator>();
        foreach (var node in scaleAnimators)
        {
            _nodes.Add(new AnimatorScaleParameters(node));
        }

        var scaleRenderers = GetComponentsInChildren<ParticleRenderer>();
        foreach (var node in scaleRenderers)
        {
            _nodes.Add(new RendererScaleParameters(node));
        }

        // Captured after the wrappers are built, so Revert restores this scale alongside their
        // recorded defaults.
        _defaultScale = transform.localScale;
    }

    public void SetSizeGrowFlag(bool val)
    {
        foreach (var node in _nodes)
        {
            // Exact type match, so only AnimatorScaleParameters nodes get the flag; subclasses
            // would be skipped.
            if (node.GetType() == typeof(AnimatorScaleParameters))
            {
                (node as AnimatorScaleParameters).EnableSizeGrow = val;
            }
        }
    }

    public void UpdateEmitters()
    {
        foreach (var node in _nodes)
        {
            node.UpdateParameters();
        }
    }

    public void Revert()
    {
        transform.localScale = _defaultScale;

        foreach (var node in _nodes)
        {
            node.RevertParameters();
        }
    }
}
