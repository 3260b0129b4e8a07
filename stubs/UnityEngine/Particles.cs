// Stand-in for the Unity engine (UnityEngine): particle systems as data. The module structs are
// handles that read and write through to their system, as in Unity.
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemShapeType { Sphere = 0, Cone = 4, Box = 5, Circle = 10, SingleSidedEdge = 12 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>
    /// Only the constant mode exists here; Unity's MinMaxCurve also holds curves,
    /// random-between-two modes and a multiplier, none of which this stub can carry.
    /// </summary>
    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float constant) { this.constant = constant; }
        public float constantMax => constant;
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }
    public struct MinMaxGradient
    {
        public Color color; public Gradient gradient;
        public MinMaxGradient(Color color) { this.color = color; gradient = null; }
        public MinMaxGradient(Gradient gradient) { color = Color.white; this.gradient = gradient; }
        public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
    }

    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        internal float duration = 5, startLifetime = 5, startSize = 1, startSpeed = 5, startRotation, gravityModifier;
        internal int maxParticles = 1000;
        internal MinMaxGradient startColor = Color.white;
        internal ParticleSystemSimulationSpace simulationSpace;
        internal float rateOverTime = 10;
        internal ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
        internal float angle = 25, radius = 1, arc = 360;
        internal Vector3 shapeRotation;
        internal bool trailsEnabled, inheritVelocityEnabled, colorOverLifetimeEnabled;
        internal float trailLifetime = 1, trailRatio = 1, trailWidth = 1;
        internal MinMaxGradient lifetimeColor = Color.white;
        public uint randomSeed;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop only flip isPlaying and nothing is emitted or simulated; the withChildren
        /// and stop behaviour arguments are ignored, unlike Unity, which by default applies them to
        /// child systems and can clear particles on stop.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior) => isPlaying = false;
        /// <summary>
        /// Empty body: Unity removes all live particles here, but this stub keeps none to remove.
        /// </summary>
        public void Clear() { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public TrailModule trails => new TrailModule(this);
        public InheritVelocityModule inheritVelocity => new InheritVelocityModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get => s.duration; set => s.duration = value; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value.constant; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value.constant; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value.constant; }
            public MinMaxCurve startRotation { get => s.startRotation; set => s.startRotation = value.constant; }
            public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value.constant; }
            public MinMaxGradient startColor { get => s.startColor; set => s.startColor = value; }
            public int maxParticles { get => s.maxParticles; set => s.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.simulationSpace; set => s.simulationSpace = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public MinMaxCurve rateOverTime { get => s.rateOverTime; set => s.rateOverTime = value.constant; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem s;
            internal ShapeModule(ParticleSystem s) { this.s = s; }
            public ParticleSystemShapeType shapeType { get => s.shapeType; set => s.shapeType = value; }
            public float angle { get => s.angle; set => s.angle = value; }
            public float radius { get => s.radius; set => s.radius = value; }
            public float arc { get => s.arc; set => s.arc = value; }
            public Vector3 rotation { get => s.shapeRotation; set => s.shapeRotation = value; }
        }
        public struct TrailModule
        {
            readonly ParticleSystem s;
            internal TrailModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.trailsEnabled; set => s.trailsEnabled = value; }
            public MinMaxCurve lifetime { get => s.trailLifetime; set => s.trailLifetime = value.constant; }
            public float ratio { get => s.trailRatio; set => s.trailRatio = value; }
            public MinMaxCurve widthOverTrail { get => s.trailWidth; set => s.trailWidth = value.constant; }
        }
        public struct InheritVelocityModule
        {
            readonly ParticleSystem s;
            internal InheritVelocityModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.inheritVelocityEnabled; set => s.inheritVelocityEnabled = value; }
        }
        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem s;
            internal ColorOverLifetimeModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.colorOverLifetimeEnabled; set => s.colorOverLifetimeEnabled = value; }
            public MinMaxGradient color { get => s.lifetimeColor; set => s.lifetimeColor = value; }
        }
    }
}
