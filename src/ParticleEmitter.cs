using System;
using UnityEngine;

// The settings of one emitter of a ParticleSystems. The Effects presets fill it after
// ParticleSystems.AddParticleEmitter hands it out; a reused emitter keeps what it is not given.
public class ParticleEmitter
{
	public ParticleTypes emitterType;
	public EmitterSpawnTypes spawnType;
	public Vector2 sourcePosition;
	public Vector2 sourcePositionVariance;

	// Seconds of emission; -1 emits until KillEmitter.
	public float duration;
	public float elapsedTime;
	public float emissionRate;
	public float emitCounter;
	public int maxParticles;
	public int particleCount;
	public float particleLifespan;
	public float particleLifespanVariance;

	// Degrees, 0 pointing right, counter-clockwise.
	public float angle;
	public float angleVariance;
	public float speed;
	public float speedVariance;
	public Func<float, float> moveEaseMethod = EaseMethods.easeMethodLinear;
	public Vector2 gravity;
	public float radialAcceleration;
	public float radialAccelVariance;
	public float tangentialAcceleration;
	public float tangentialAccelVariance;
	public float minRadius;
	public float maxRadius;
	public float maxRadiusVariance;

	public float startParticleSize;
	public float startParticleSizeVariance;
	public float finishParticleSize;
	public float finishParticleSizeVariance;
	public Func<float, float> particleSizeEaseMethod = EaseMethods.easeMethodLinear;

	public ColorTypes colorTypes;
	public Color startColor;
	public Color startColorVariance;
	public Color finishColor;
	public Color finishColorVariance;
	public Func<float, float> colorEaseMethod = EaseMethods.easeMethodLinear;
	public bool fadeParticlesIn;
	// HSL: start hue (0..1, wraps), hue turns per second, saturation and lightness.
	public float hslProgress;
	public float hslProgressVariance;
	public float hslSpeed;
	public float hslSpeedVariance;
	public float saturation;
	public float saturationVariance;
	public float lumination;
	public float luminationVariance;

	public RotationTypes rotationType;
	public float rotationStart;
	public float rotationStartVariance;
	public float rotationEnd;
	public float rotationEndVariance;
	public float rotatePerSecond;
	public float rotatePerSecondVariance;
	public Func<float, float> rotationEaseMethod = EaseMethods.easeMethodLinear;

	internal bool inUse;
	internal bool emitting;
	internal int generation;
	internal string elementName;
	internal FContainer layer;

	internal ParticleEmitter()
	{
	}
}
