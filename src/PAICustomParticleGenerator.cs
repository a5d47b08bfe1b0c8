/*
 * Contract for types that apply their particles through a single ApplyParticles call.
 */
using UnityEngine;

public interface PAICustomParticleGenerator
{
    void ApplyParticles();
}
