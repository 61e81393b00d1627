/*
 * Particle render modes, with Billboard as zero and StreachedBillboard as one.
 */
namespace UiParticles
{
    public enum UiParticleRenderMode
    {
        Billboard,
        StreachedBillboard
    }

}
