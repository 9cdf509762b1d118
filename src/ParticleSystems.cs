/*
 * Simulates and draws particles from a fixed set of reusable emitters and a pool of particle
 * objects allocated up front; a pooled particle builds its sprite only on first use. A caller
 * takes an emitter from AddParticleEmitter, fills its settings, then calls Update once per frame.
 * Update moves and recolours live particles, returns expired ones to the free stack, lets each
 * active emitter spawn, and releases finished emitters. Each particle copies randomised values
 * from its emitter when it spawns. A generation number ties each particle to one use of its
 * emitter, so older particles do not change a reissued emitter's count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Runs up to maxEmitters emitters sharing a pool of maxParticles particles. Each particle is an
// FSprite of its emitter's element in the emitter's layer. An emitter that finished emitting and
// whose particles are gone goes back to the pool; AddParticleEmitter gives null when none is free.
public class ParticleSystems
{
	private class Particle
	{
		public FSprite sprite;
		public string element;
		public ParticleEmitter emitter;
		public int generation;

		public ParticleTypes type;
		public float age;
		public float life;
		public Vector2 origin;
		public Vector2 start;
		public Vector2 position;
		public Vector2 direction;
		public float speed;
		public Vector2 velocity;
		public Vector2 gravity;
		public float radial;
		public float tangential;
		public Func<float, float> moveEase;

		public float startSize;
		public float finishSize;
		public Func<float, float> sizeEase;

		public ColorTypes colorType;
		public Color startColor;
		public Color finishColor;
		public Func<float, float> colorEase;
		public bool fadeIn;
		public float hue;
		public float hueSpeed;
		public float saturation;
		public float lightness;

		public RotationTypes rotationType;
		public float rotationStart;
		public float rotationEnd;
		public float rotatePerSecond;
		public Func<float, float> rotationEase;
	}

	private readonly ParticleEmitter[] _emitters;
	private readonly List<Particle> _live = new List<Particle>();
	private readonly Stack<Particle> _free = new Stack<Particle>();
	private float _offsetX;
	private float _offsetY;

	public ParticleSystems(int maxParticles, int maxEmitters)
	{
		_emitters = new ParticleEmitter[maxEmitters];
		for (int i = 0; i < maxEmitters; i++)
		{
			_emitters[i] = new ParticleEmitter();
		}
		for (int i = 0; i < maxParticles; i++)
		{
			_free.Push(new Particle());
		}
	}

	public ParticleEmitter AddParticleEmitter(string elementName, FContainer layer)
	{
		foreach (ParticleEmitter e in _emitters)
		{
			if (!e.inUse)
			{
				e.inUse = true;
				e.emitting = true;
				// Bumping the generation detaches any particle still alive from an earlier use, so
				// Remove leaves this use's particleCount alone.
				e.generation++;
				e.elementName = elementName;
				e.layer = layer;
				e.particleCount = 0;
				e.emitCounter = 0f;
				e.elapsedTime = 0f;
				return e;
			}
		}
		// Every emitter is busy, so the caller gets no emitter and nothing is emitted.
		return null;
	}

	// Stops the emission; the particles already out live on.
	public void KillEmitter(ParticleEmitter emitter)
	{
		if (emitter != null)
		{
			emitter.emitting = false;
		}
	}

	// Removes every particle and frees every emitter at once.
	public void Flush()
	{
		// Walked backwards because Remove shortens the list.
		for (int i = _live.Count - 1; i >= 0; i--)
		{
			Remove(i);
		}
		foreach (ParticleEmitter e in _emitters)
		{
			e.inUse = false;
			e.emitting = false;
			e.particleCount = 0;
		}
	}

	// Ages the particles, then emits; the offset moves all sprites of this system.
	public void Update(float deltaTime, float offsetX, float offsetY)
	{
		_offsetX = offsetX;
		_offsetY = offsetY;
		// Walked backwards for the same reason. Particles spawned below are not aged until the
		// next Update, but they are shown as they spawn.
		for (int i = _live.Count - 1; i >= 0; i--)
		{
			Particle p = _live[i];
			p.age += deltaTime;
			if (p.age >= p.life)
			{
				Remove(i);
			}
			else
			{
				Move(p, deltaTime);
				Show(p);
			}
		}
		foreach (ParticleEmitter e in _emitters)
		{
			if (!e.inUse)
			{
				continue;
			}
			if (e.emitting)
			{
				Emit(e, deltaTime);
			}
			if (!e.emitting && e.particleCount <= 0)
			{
				// An emitter with a negative duration stays in use until KillEmitter or Flush.
				e.inUse = false;
			}
		}
	}

	private void Emit(ParticleEmitter e, float deltaTime)
	{
		if (e.emissionRate > 0f)
		{
			float interval = 1f / e.emissionRate;
			e.emitCounter += deltaTime;
			// With emissionRate 20 the interval is 0.05. A 0.12 s frame from a counter of 0 spawns
			// at 0.12 and at 0.07, then stops at 0.02. Spawning also stops at maxParticles or when
			// the pool is empty.
			while (e.particleCount < e.maxParticles && e.emitCounter > interval && _free.Count > 0)
			{
				Spawn(e);
				e.emitCounter -= interval;
			}
			// Capping the leftover at one interval stops frames that could not spawn, because the
			// pool or emitter was full, from releasing a burst later.
			e.emitCounter = Mathf.Min(e.emitCounter, interval);
		}
		e.elapsedTime += deltaTime;
		if (e.duration >= 0f && e.elapsedTime >= e.duration)
		{
			e.emitting = false;
		}
	}

	private static float Spread()
	{
		return NMRandom.Range(-1f, 1f);
	}

	private static float Vary(float value, float variance)
	{
		return value + variance * Spread();
	}

	private static Color Vary(Color value, Color variance)
	{
		return new Color(Mathf.Clamp01(Vary(value.r, variance.r)), Mathf.Clamp01(Vary(value.g, variance.g)), Mathf.Clamp01(Vary(value.b, variance.b)), Mathf.Clamp01(Vary(value.a, variance.a)));
	}

	private void Spawn(ParticleEmitter e)
	{
		Particle p = _free.Pop();
		p.emitter = e;
		p.generation = e.generation;
		p.type = e.emitterType;
		p.age = 0f;
		// The floor keeps age / life finite in Move and Show.
		p.life = Mathf.Max(0.001f, Vary(e.particleLifespan, e.particleLifespanVariance));

		p.origin = e.sourcePosition;
		Vector2 offset;
		if (e.spawnType == EmitterSpawnTypes.Circle)
		{
			float a = NMRandom.Float(2f * Mathf.PI);
			// Taking the square root of a uniform radius spreads points evenly over the ellipse's
			// area instead of bunching them at the centre.
			float r = Mathf.Sqrt(NMRandom.Float(1f));
			offset = new Vector2(Mathf.Cos(a) * e.sourcePositionVariance.x * r, Mathf.Sin(a) * e.sourcePositionVariance.y * r);
		}
		else
		{
			offset = new Vector2(e.sourcePositionVariance.x * Spread(), e.sourcePositionVariance.y * Spread());
		}
		p.start = p.position = e.sourcePosition + offset;
		float angle = NMMath.DegreesToRadians(Vary(e.angle, e.angleVariance));
		p.direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		p.speed = Vary(e.speed, e.speedVariance);
		p.velocity = p.direction * p.speed;
		p.gravity = e.gravity;
		p.radial = Vary(e.radialAcceleration, e.radialAccelVariance);
		p.tangential = Vary(e.tangentialAcceleration, e.tangentialAccelVariance);
		p.moveEase = e.moveEaseMethod ?? EaseMethods.easeMethodLinear;

		p.startSize = Mathf.Max(0f, Vary(e.startParticleSize, e.startParticleSizeVariance));
		p.finishSize = Mathf.Max(0f, Vary(e.finishParticleSize, e.finishParticleSizeVariance));
		p.sizeEase = e.particleSizeEaseMethod ?? EaseMethods.easeMethodLinear;

		p.colorType = e.colorTypes;
		p.startColor = Vary(e.startColor, e.startColorVariance);
		p.finishColor = Vary(e.finishColor, e.finishColorVariance);
		p.colorEase = e.colorEaseMethod ?? EaseMethods.easeMethodLinear;
		p.fadeIn = e.fadeParticlesIn;
		p.hue = Vary(e.hslProgress, e.hslProgressVariance);
		p.hueSpeed = Vary(e.hslSpeed, e.hslSpeedVariance);
		p.saturation = Mathf.Clamp01(Vary(e.saturation, e.saturationVariance));
		p.lightness = Mathf.Clamp01(Vary(e.lumination, e.luminationVariance));

		p.rotationType = e.rotationType;
		p.rotationStart = Vary(e.rotationStart, e.rotationStartVariance);
		p.rotationEnd = Vary(e.rotationEnd, e.rotationEndVariance);
		p.rotatePerSecond = Vary(e.rotatePerSecond, e.rotatePerSecondVariance);
		p.rotationEase = e.rotationEaseMethod ?? EaseMethods.easeMethodLinear;

		if (p.sprite == null)
		{
			// A pooled particle keeps its sprite between uses; the element is swapped only when
			// the new emitter's element differs.
			p.sprite = new FSprite(e.elementName);
		}
		else if (p.element != e.elementName)
		{
			p.sprite.SetElementByName(e.elementName);
		}
		p.element = e.elementName;
		if (e.layer != null)
		{
			// With no layer, the sprite is still moved and coloured but is not added to any
			// container.
			e.layer.AddChild(p.sprite);
		}
		e.particleCount++;
		_live.Add(p);
		// Shown at once, so the first drawn frame already has this particle's start position, size
		// and colour rather than the sprite's previous ones.
		Show(p);
	}

	private static void Move(Particle p, float deltaTime)
	{
		if (p.type == ParticleTypes.Linear)
		{
			// Travels speed * life along its direction, spread over the life by the move ease.
			float t = p.age / p.life;
			// Recomputed from the start point each frame rather than integrated. Speed 100, life
			// 2, a linear ease and age 1 put it 100 along its direction, plus a gravity offset of
			// 0.5 * age^2. Radial and tangential acceleration do not apply here.
			p.position = p.start + p.direction * (p.speed * p.life * p.moveEase(t)) + p.gravity * (0.5f * p.age * p.age);
			return;
		}
		Vector2 radial = p.position - p.origin;
		// Other types integrate velocity. Radial points away from the emitter's source and
		// tangential is that turned 90 degrees counter-clockwise. A particle exactly on the source
		// gets neither.
		radial = radial.sqrMagnitude > 0f ? radial.normalized : Vector2.zero;
		Vector2 tangential = new Vector2(-radial.y, radial.x);
		p.velocity += (radial * p.radial + tangential * p.tangential + p.gravity) * deltaTime;
		p.position += p.velocity * deltaTime;
	}

	private void Show(Particle p)
	{
		float t = Mathf.Clamp01(p.age / p.life);
		Color color;
		if (p.colorType == ColorTypes.HSL)
		{
			// HSL colours are fully opaque before any fade, and the start and finish colours go
			// unused.
			color = FromHsl(p.hue + p.hueSpeed * p.age, p.saturation, p.lightness);
		}
		else
		{
			color = Color.Lerp(p.startColor, p.finishColor, p.colorEase(t));
		}
		if (p.fadeIn)
		{
			// Fades in over the first tenth of the life: at t = 0.05, alpha is halved.
			color.a *= Mathf.Clamp01(t * 10f);
		}
		FSprite sprite = p.sprite;
		sprite.x = p.position.x + _offsetX;
		sprite.y = p.position.y + _offsetY;
		sprite.scale = NMMath.Lerp(p.startSize, p.finishSize, p.sizeEase(t));
		// PerSecond rotation ignores rotationEnd and the rotation ease; other types ease from
		// start to end over the life.
		sprite.rotation = p.rotationType == RotationTypes.PerSecond ? p.rotationStart + p.rotatePerSecond * p.age : NMMath.Lerp(p.rotationStart, p.rotationEnd, p.rotationEase(t));
		sprite.color = color;
	}

	private void Remove(int index)
	{
		Particle p = _live[index];
		_live.RemoveAt(index);
		p.sprite.RemoveFromContainer();
		// Only a particle from the emitter's current use lowers its count.
		if (p.emitter.generation == p.generation)
		{
			p.emitter.particleCount--;
		}
		p.emitter = null;
		_free.Push(p);
	}

	private static Color FromHsl(float hue, float saturation, float lightness)
	{
		// Wraps hue into 0..1: 1.25 becomes 0.25, and -0.25 becomes 0.75.
		hue -= Mathf.Floor(hue);
		float q = lightness < 0.5f ? lightness * (1f + saturation) : lightness + saturation - lightness * saturation;
		float p = 2f * lightness - q;
		// Hue 0, saturation 1 and lightness 0.5 give q = 1 and p = 0. Red reads at 1/3 and gets q.
		// Green reads at 0 and gets p. Blue reads at -1/3, wraps to 2/3 and gets p. The result is
		// pure red.
		return new Color(HueChannel(p, q, hue + 1f / 3f), HueChannel(p, q, hue), HueChannel(p, q, hue - 1f / 3f), 1f);
	}

	private static float HueChannel(float p, float q, float t)
	{
		t -= Mathf.Floor(t);
		if (t < 1f / 6f)
		{
			return p + (q - p) * 6f * t;
		}
		if (t < 0.5f)
		{
			return q;
		}
		if (t < 2f / 3f)
		{
			return p + (q - p) * (2f / 3f - t) * 6f;
		}
		return p;
	}
}
