/*
 * Builds themed header labels and scaling buttons, fits labels, sprites and spacers to a maximum
 * width, and loads a ParticleEmitter with the settings for each named visual effect. All members
 * except the empty constructor are static, so the class holds no state and callers use it as a
 * toolbox. Each emitter initializer follows the same path: it returns at once on a null emitter,
 * assigns spawn, motion, size, colour and rotation settings, derives emissionRate from
 * maxParticles, particleLifespan and duration, and finally zeroes the emitter's running counters.
 * Any emitter setting a given initializer does not assign keeps whatever value that emitter
 * already held.
 */
using UnityEngine;

public class Effects
{
	/// <summary>
	/// Nothing is set up here; no helper reads instance state, so an instance is never needed.
	/// </summary>
	public Effects() {}

	// ---------- COMPONENTS ---------- 
	
	public static FLabel CreateHeader(string text)
	{
		// The theme singleton must already exist when this runs; headerColor is read once at
		// creation, and since Color is a struct the label keeps that value even if the theme
		// changes later. anchorY 0.5 places the label's vertical midpoint on its position.
		return new FLabel("Font_Big", text) { anchorY=0.5f, color=JalneRen.ThemeManager.instance.headerColor };
	}

	/// <summary>
	/// With a null text the button gets no label at all and box.label is never touched. With text,
	/// badgeElementName decides between a plain label and a label paired with a badge built from
	/// that element name; both use the theme's buttonTextColor read at call time.
	/// </summary>
	public static FButtonScale CreateBigButton(string element, string text, string badgeElementName = null)
	{
		var box = new FButtonScale(element, 10);
		if (text != null)
		{
			// A null badge name, the default, selects the plain label; any non-null name, even an
			// empty one, goes to AddLabelAndBadge.
			if (badgeElementName == null)
			{
				box.AddLabel("Font", text, JalneRen.ThemeManager.instance.buttonTextColor);
			}
			else
			{
				box.AddLabelAndBadge("Font", text, badgeElementName, JalneRen.ThemeManager.instance.buttonTextColor);
			}
			// This runs only inside the text branch, after one of the two Add calls, so the label
			// is adjusted whichever of them was used. 0.55 sets the anchor a little above the
			// label's vertical midpoint.
			box.label.anchorY = 0.55f;
		}

		return box;
	}

	/// <summary>
	/// Shrink-only: a label whose text rectangle is already within maxWidth keeps its current
	/// scale, and nothing is ever enlarged. For a text 300 wide and maxWidth 200 the scale becomes
	/// 200 / 300, about 0.667. Unlike the NMLabel overload, the scale is not reset first, and a
	/// maxWidth of 0 drives the scale to 0 for any text of positive width.
	/// </summary>
	public static void ScaleToFitWidth(FLabel label, float maxWidth)
	{
		if(label.textRect.width > maxWidth)
		{
			label.scale = maxWidth / label.textRect.width;
		}
	}

	/// <summary>
	/// Scale is reset to 1 before measuring, so the result does not depend on a scale left from an
	/// earlier call. A label measuring 250 against maxWidth 200 ends at 0.8, while one that now
	/// measures 150 ends at 1 rather than keeping an earlier reduction.
	/// </summary>
	public static void ScaleToFitWidth(NMLabel label, float maxWidth)
	{
		label.scale = 1.0f;
		if(label.width > maxWidth)
		{
			label.scale = maxWidth / label.width;
		}
	}

	/// <summary>
	/// Same shrink-only rule for a sprite, measured by its width; a sprite already within maxWidth
	/// keeps whatever scale it had, and the scale is not reset first.
	/// </summary>
	public static void ScaleToFitWidth(FSprite sprite, float maxWidth)
	{
		if(sprite.width > maxWidth)
		{
			sprite.scale = maxWidth / sprite.width;
		}
	}
	
	/// <summary>
	/// Spacer version of the same shrink-only rule: only a spacer wider than maxWidth is scaled, to
	/// maxWidth divided by its width, so 120 against 60 gives 0.5.
	/// </summary>
	public static void ScaleToFitWidth(FSpacer spacer, float maxWidth)
	{
		if (spacer.width > maxWidth)
		{
			spacer.scale = maxWidth / spacer.width;
		}
	}

	/// <summary>
	/// The wrapping method is chosen by an exact, case-sensitive match on the current language
	/// name: "ChineseSimplified" routes to Split, every other value to FitToWidth. The language
	/// string must not be null, because Equals is called on it and a null instance throws.
	/// </summary>
	public static void WrapToFitWidth(NMLabel label, float maxWidth)
	{
		if ( TextManager.GetInstance().language.Equals("ChineseSimplified") ) {
			label.Split(maxWidth);
		}
		else {
			label.FitToWidth(maxWidth);
		}
	}

	// ---------- EMITTERS ---------- 
	
	public static void InitEmitter_Fruit_Hit(ParticleEmitter e, Vector2 pos, Color color, float angle)
	{
		// Sets up a one-shot gravity burst of up to 5 particles tinted with the caller's colour
		// and aimed relative to the caller's angle. A null emitter is skipped silently and nothing
		// on it changes.
		if (e == null) return;

		e.emitterType = ParticleTypes.Gravity;
		
		e.particleLifespan = 0.50f;
		e.particleLifespanVariance = 0.20f;
		// Duration is far shorter than the 0.5-second lifespan; the rate calculation at the end
		// uses this to release the whole burst almost at once.
		e.duration = 0.01f;
		e.maxParticles = 5;
		
		// The spread is centred on angle + 90 with a variance of 90, so for an angle of 0 the
		// centre direction is 90.
		e.angle = angle+90;
		e.angleVariance = 90;	
		
		e.gravity.x = 0;
		// Strong negative y gravity of 950 acts on the particles because emitterType is Gravity
		// here.
		e.gravity.y = -950;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 5;											e.sourcePositionVariance.y = 5;		

		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		// Speed 150 varies by 50, so individual speeds range around 100 to 200.
		e.speed = 150;															e.speedVariance = 50;
		e.startParticleSize = 0.85f;											e.startParticleSizeVariance = 0.25f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		// Size goes from about 0.85 down to 0 over each particle's life, following the InCirc
		// curve.
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// Only the RGB of the passed colour is used; its alpha is replaced by 0.7 at start and 0.5
		// at finish, so the tint stays constant while alpha eases linearly between those two
		// values.
		e.startColor.a = 0.7f; e.startColor.r = color.r; e.startColor.g = color.g; e.startColor.b = color.b;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.5f; e.finishColor.r = color.r; e.finishColor.g = color.g; e.finishColor.b = color.b;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		// Rotation start and end both sit at 90 with 90 variance and rotatePerSecond is 0;
		// rotationType is not assigned here, so it keeps the emitter's previous value.
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		// A radial acceleration of -150 is applied to every particle, with no variance.
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// With 5 particles, a = 5 / 0.5 = 10 and b = 5 / 0.01 = 500, so the rate is 500 per
		// second, and 500 × 0.01 gives exactly the five particles within the duration.
		e.emissionRate = Mathf.Max(a, b);
		// These counters are zeroed only after every setting is in place, so the effect starts
		// from zero regardless of what the emitter was doing before.
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Fruit_Cut(ParticleEmitter e, Vector2 pos, Color color)
	{
		// Full-circle version of the fruit hit: 15 particles, twice the speed and a larger start
		// size, with no direction parameter. A null emitter is ignored.
		if (e == null) return;

		e.emitterType = ParticleTypes.Gravity;
		
		e.particleLifespan = 0.50f;
		e.particleLifespanVariance = 0.20f;
		e.duration = 0.01f;
		e.maxParticles = 15;
		
		// Angle 360 with variance 360 covers every direction, which is why this method needs no
		// angle argument.
		e.angle = 360;
		e.angleVariance = 360;
		
		e.gravity.x = 0;
		e.gravity.y = -950;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 5;											e.sourcePositionVariance.y = 5;		

		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		// Speed 300 varies by 150, double the fruit hit's 150 and 50, so the pieces scatter wider.
		e.speed = 300;															e.speedVariance = 150;
		// Start size 1.0 varies by 0.5 and shrinks to 0 with InCirc easing.
		e.startParticleSize = 1.0f;												e.startParticleSizeVariance = 0.5f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// As with the hit effect, the caller's colour supplies RGB only; alpha is fixed at 0.7 at
		// start and 0.5 at finish.
		e.startColor.a = 0.7f; e.startColor.r = color.r; e.startColor.g = color.g; e.startColor.b = color.b;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.5f; e.finishColor.r = color.r; e.finishColor.g = color.g; e.finishColor.b = color.b;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 15 / 0.5 = 30 and b = 15 / 0.01 = 1500, so the rate is 1500 per second, again
		// releasing the full 15 within the 0.01-second duration.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Border_Hit(ParticleEmitter e, Vector2 pos, Color color, float angle)
	{
		// Same motion, size and count as the fruit hit; the only difference is that alpha stays at
		// 1.0. A null emitter is ignored.
		if (e == null) return;

		e.emitterType = ParticleTypes.Gravity;
		
		e.particleLifespan = 0.50f;
		e.particleLifespanVariance = 0.20f;
		e.duration = 0.01f;
		e.maxParticles = 5;
		
		// Particles spread with a variance of 90 around angle + 90; an angle of 180 centres them
		// on 270.
		e.angle = angle+90;
		e.angleVariance = 90;	
		
		e.gravity.x = 0;
		e.gravity.y = -950;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 5;											e.sourcePositionVariance.y = 5;		

		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		e.speed = 150;															e.speedVariance = 50;
		e.startParticleSize = 0.85f;											e.startParticleSizeVariance = 0.25f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// Alpha is 1.0 at both start and finish, so the colour interpolation leaves the particle
		// fully opaque in the caller's RGB for its whole life.
		e.startColor.a = 1.0f; e.startColor.r = color.r; e.startColor.g = color.g; e.startColor.b = color.b;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 1.0f; e.finishColor.r = color.r; e.finishColor.g = color.g; e.finishColor.b = color.b;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 5 / 0.5 = 10 and b = 5 / 0.01 = 500, giving 500 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Crash_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// Linear burst of 5 particles in a fixed colour, where size only sets the travel speed. A
		// null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 0.50f;
		e.particleLifespanVariance = 0.10f;
		e.duration = 0.01f;	
		e.maxParticles = 5;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		// Gravity is zero on both axes, so only speed and the radial acceleration of -150 shape
		// the motion.
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// size*0.0f is 0 for any finite size, so every particle starts exactly at pos.
		e.sourcePositionVariance.x = size*0.0f;									e.sourcePositionVariance.y = size*0.0f;		

		// OutSine easing is applied to movement here, while most other bursts in this class use
		// OutQuint or OutCubic.
		e.moveEaseMethod = EaseMethods.easeMethodOutSine;
		// size is the speed and 20 percent of it the variance: a size of 200 gives speed 200
		// varying by 40.
		e.speed = size;															e.speedVariance = size*0.20f;
		e.startParticleSize = 1.5f;												e.startParticleSizeVariance = 0.25f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// The caller passes no colour; the method uses fixed RGB 1.0, 1.0, 0.38 with alpha 1.0 at
		// both ends, so colour never changes during a particle's life.
		e.startColor.a = 1.0f; e.startColor.r = 1.0f; e.startColor.g = 1.0f; e.startColor.b = 0.38f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 1.0f; e.finishColor.r = 1.0f; e.finishColor.g = 1.0f; e.finishColor.b = 0.38f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 5 / 0.5 = 10 and b = 5 / 0.01 = 500, so the rate is 500 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Medal_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// Linear burst of 10 white particles that travel at exactly size in every direction and
		// fade out. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		// Lifespan 0.9 varies by 0.4, noticeably longer than the crash blast's 0.5.
		e.particleLifespan = 0.90f;
		e.particleLifespanVariance = 0.40f;
		e.duration = 0.01f;	
		e.maxParticles = 10;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size*0.0f;									e.sourcePositionVariance.y = size*0.0f;		

		// Movement follows OutQuint easing, and with speed variance zero all particles share the
		// same speed.
		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = size;															e.speedVariance = size*0.0f;
		e.startParticleSize = 0.7f;												e.startParticleSizeVariance = 0.2f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1.0f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		// Finish alpha is 0 while RGB stays white, so particles become transparent over their life
		// along the InCirc curve set below.
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 10 / 0.9, about 11.1, and b = 10 / 0.01 = 1000, so the rate is 1000 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Power_Up_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// Variant of the medal star blast with 25 smaller particles and downward gravity. A null
		// emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 0.9f;
		e.particleLifespanVariance = 0.40f;
		e.duration = 0.01f;	
		e.maxParticles = 25;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		// A y gravity of -500 is set, unlike the medal and mushroom star blasts, which set gravity
		// to zero.
		e.gravity.y = -500;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size*0.0f;									e.sourcePositionVariance.y = size*0.0f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		// Speed equals size with no variance; a size of 300 sends every particle out at 300.
		e.speed = size;															e.speedVariance = size*0.0f;
		// Start size 0.6 varies by 0.2, slightly smaller than the medal blast's 0.7.
		e.startParticleSize = 0.6f;												e.startParticleSizeVariance = 0.2f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1.0f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		// White throughout, with alpha going from 1 to 0 along InCirc.
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 25 / 0.9, about 27.8, and b = 25 / 0.01 = 2500, so the rate is 2500 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void InitEmitter_Mushroom_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// Linear burst of 16 particles whose colour drifts from white toward a yellow tone as it
		// fades. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		// Lifespan 0.7 varies by 0.3, between the crash blast and the medal blast.
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.3f;
		e.duration = 0.01f;	
		e.maxParticles = 16;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size*0.0f;									e.sourcePositionVariance.y = size*0.0f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		// Speed equals size with no variance, and spawning has no position variance, so every
		// particle starts at pos.
		e.speed = size;															e.speedVariance = size*0.0f;
		e.startParticleSize = 0.6f;												e.startParticleSizeVariance = 0.2f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1.0f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		// Only the blue channel and alpha change: blue eases from 1.0 to 0.5 and alpha from 1 to
		// 0, both along InCirc.
		e.finishColor.a = 0.0f; e.finishColor.b = 0.5f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 16 / 0.7, about 22.9, and b = 16 / 0.01 = 1600, so the rate is 1600 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// Three stationary particles drawn at the given size, spinning and fading in place. A null
		// emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 0.75f;
		// Lifespan has no variance, so all three particles last exactly 0.75 seconds.
		e.particleLifespanVariance = 0.0f;
		e.duration = 0.01f;	
		e.maxParticles = 3;
		
		// Angle, speed, gravity and both accelerations are zero, so nothing moves the particles
		// away from pos.
		e.angle = 0;
		e.angleVariance = 0;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = 0.0f;										e.sourcePositionVariance.y = 0.0f;		

		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0.0f;															e.speedVariance = 0.0f;
		// Here size is the particle size at both start and finish rather than a speed, so
		// particles keep that size for their whole life.
		e.startParticleSize = size;												e.startParticleSizeVariance = 0.0f;
		e.finishParticleSize = size;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
		
		e.startColor.a = 1.0f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		// White throughout, with alpha easing linearly from 1 to 0.
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		// Spin is 5000 varying by 2500, with rotationType set to PerSecond in this method; start
		// and end rotation are 360 with 360 variance.
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 2500.0f;
		e.rotationEnd = 360;													e.rotationEndVariance = 360;
		e.rotationStart = 360;													e.rotationStartVariance = 360;
		e.rotationEaseMethod = EaseMethods.easeMethodFixed;
		e.rotationType = RotationTypes.PerSecond;
		e.radialAccelVariance = 0;												e.radialAcceleration = 0;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;
		
		
		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 3 / 0.75 = 4 and b = 3 / 0.01 = 300, so the rate is 300 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void InitEmitter_Line_Star_Blast(ParticleEmitter e, Vector2 pos, float size)
	{
		// Gravity burst spread across the width of the screen, coloured by HSL cycling rather than
		// by start and finish colours. A null emitter is ignored.
		if (e == null) return;

		e.emitterType = ParticleTypes.Gravity;

		e.particleLifespan = 1.25f;
		e.particleLifespanVariance = 0.25f;
		// Duration 0.05 is five times that of the one-shot bursts, so the emission is spread a
		// little longer.
		e.duration = 0.05f;
		// Particle count depends on the quality setting: 75 when the quality level is High, 25 for
		// any other level.
		e.maxParticles = JalneRen.Settings.instance.qualityLevel != JalneRen.QualityLevel.High ? 25 : 75;

		// Centred at 90 with a variance of 90, with y gravity of -500.
		e.angle = 90;
		e.angleVariance = 90;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = -500;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Horizontal position variance is the full Futile.screen.width and vertical variance is 0,
		// so particles start spread along x around pos.x at height pos.y.
		e.sourcePositionVariance.x = Futile.screen.width;						e.sourcePositionVariance.y = 0.0f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		e.speed = 200;															e.speedVariance = 100;
		// Start size 2.0 is the largest in the class and shrinks to 0 with InCirc easing.
		e.startParticleSize = 2.0f;												e.startParticleSizeVariance = 0.1f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;

		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		// ColorTypes.HSL drives colour here; startColor and finishColor are not assigned in this
		// method, so they keep the emitter's earlier values.
		e.colorTypes = ColorTypes.HSL;
		// hslProgress starts at 0 with variance 1 and advances at 0.5 varying by 0.5; saturation
		// 0.8 and lumination 0.7 are fixed.
		e.hslProgress = 0;														e.hslProgressVariance = 1;
		e.hslSpeed = 0.5f;														e.hslSpeedVariance = 0.5f;
		e.saturation = 0.8f;													e.saturationVariance = 0.0f;
		e.lumination = 0.7f;													e.luminationVariance = 0.0f;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// For High, a = 75 / 1.25 = 60 and b = 75 / 0.05 = 1500, giving 1500 per second; otherwise
		// a = 20 and b = 500, giving 500.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Land_Dust(ParticleEmitter e, Vector2 pos, float size)
	{
		// Linear puff of 8 grey particles scaled by size. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 0.40f;
		// Lifespan 0.4 varies by 0.35, so some particles vanish almost at once.
		e.particleLifespanVariance = 0.35f;
		e.duration = 0.01f;
		e.maxParticles = 8;
		
		e.angle = 90;
		e.angleVariance = 90;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Position spread scales with size, half of it horizontally and a quarter vertically: a
		// size of 40 gives variances of 20 and 10.
		e.sourcePositionVariance.x = size*0.5f;									e.sourcePositionVariance.y = size*0.25f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		// Speed equals size varying by a quarter of it, so size 40 gives 40 varying by 10.
		e.speed = size;															e.speedVariance = size*0.25f;
		e.startParticleSize = 0.45f;											e.startParticleSizeVariance = 0.25f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// Grey RGB 0.8 stays fixed while alpha goes from 1 to 0 along InCirc.
		e.startColor.a = 1.0f; e.startColor.b = 0.8f; e.startColor.g = 0.8f; e.startColor.r = 0.8f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 0.8f; e.finishColor.g = 0.8f; e.finishColor.r = 0.8f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		// fadeParticlesIn is false here, while most effects in this class set it true.
		e.fadeParticlesIn = false;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 8 / 0.4 = 20 and b = 8 / 0.01 = 800, so the rate is 800 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Smash_Dust(ParticleEmitter e, Vector2 pos, float size)
	{
		// Same grey puff as the land dust except for its direction settings. A null emitter is
		// ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.40f;
		e.particleLifespanVariance = 0.35f;
		e.duration = 0.01f;
		e.maxParticles = 8;
		
		// Centred at 0 with a variance of 180, where the land dust uses 90 and 90; all other
		// values match it.
		e.angle = 0;
		e.angleVariance = 180;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Spread is half of size horizontally and a quarter vertically, as in the land dust.
		e.sourcePositionVariance.x = size*0.5f;									e.sourcePositionVariance.y = size*0.25f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		e.speed = size;															e.speedVariance = size*0.25f;
		e.startParticleSize = 0.45f;											e.startParticleSizeVariance = 0.25f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1.0f; e.startColor.b = 0.8f; e.startColor.g = 0.8f; e.startColor.r = 0.8f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 0.8f; e.finishColor.g = 0.8f; e.finishColor.r = 0.8f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = false;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 8 / 0.4 = 20 and b = 8 / 0.01 = 800, so the rate is 800 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Walk_Dust(ParticleEmitter e, Vector2 pos, float size)
	{
		// Releases a single white dust particle per initialization. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 0.70f;
		// Lifespan 0.7 varies by 0.5, giving a wide range of particle lifetimes.
		e.particleLifespanVariance = 0.50f;
		e.duration = 0.01f;
		// Only one particle, so each call yields one puff.
		e.maxParticles = 1;
		
		e.angle = 90;
		e.angleVariance = 90;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;

		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size*0.5f;									e.sourcePositionVariance.y = size*0.25f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutCubic;
		e.speed = size;															e.speedVariance = size*0.25f;
		// Start size 0.5 varies by 0.4 and shrinks to 0 with InCirc easing.
		e.startParticleSize = 0.50f;											e.startParticleSizeVariance = 0.4f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1.0f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 1 / 0.7, about 1.43, and b = 1 / 0.01 = 100, so the rate is 100 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Medal_Sparkle(ParticleEmitter e, Vector2 pos, float size, int maxNrOfParticles)
	{
		// Stationary spinning sparkles spread around pos, with the particle count chosen by the
		// caller. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.6f;
		e.particleLifespanVariance = 0.2f;
		// A negative duration makes b in the rate calculation negative, so the rate falls back to
		// a.
		e.duration = -1;
		// maxNrOfParticles passes straight through; a value of 0 makes both a and b zero and the
		// rate zero.
		e.maxParticles = maxNrOfParticles;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Spawn spread is 60 percent of size on both axes: size 100 gives a variance of 60.
		e.sourcePositionVariance.x = size*0.6f;									e.sourcePositionVariance.y = size*0.6f;		

		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		// Speed and its variance are zero, so sparkles stay where they spawn apart from the radial
		// acceleration of -150.
		e.speed = 0;															e.speedVariance = 0;
		e.startParticleSize = 1.0f;												e.startParticleSizeVariance = 0.0f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1.0f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		// Spin is 5000 varying by 1000, with rotationType set to PerSecond in this method.
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 1000.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;
		
		
		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// With 12 particles, a = 12 / 0.6 = 20 and b = 12 / -1 = -12, so the rate is 20 per
		// second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Medal_Sparkle_Medal_Bar(ParticleEmitter e, float width, float height, int maxNrOfParticles)
	{
		// Same sparkle as InitEmitter_Medal_Sparkle, but the spawn area is given directly by width
		// and height. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.6f;
		e.particleLifespanVariance = 0.2f;
		e.duration = -1;
		e.maxParticles = maxNrOfParticles;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		// The source position is fixed at (0, 0) rather than read from a parameter.
		e.sourcePosition.x = 0.0f;												e.sourcePosition.y = 0.0f;
		// width and height become the position variances unchanged, with no scaling.
		e.sourcePositionVariance.x = width;										e.sourcePositionVariance.y = height;		

		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0;															e.speedVariance = 0;
		e.startParticleSize = 1.0f;												e.startParticleSizeVariance = 0.0f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 1.0f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 1000.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// With 6 particles, a = 6 / 0.6 = 10 and b = 6 / -1 = -6, so the rate is 10 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void initEmitter_Blast_Flash(ParticleEmitter e, Vector2 pos, float size)
	{
		// Two stationary particles that grow and fade from opaque black within about half a
		// second. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.45f;
		e.particleLifespanVariance = 0.10f;
		// Duration 0.10 is ten times the one-shot bursts' 0.01, spreading the two particles over
		// that time.
		e.duration = 0.10f;
		e.maxParticles = 2;
		
		e.angle = 0;
		e.angleVariance = 0;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Position variance equals size on both axes, so the pair lands near pos within that
		// spread.
		e.sourcePositionVariance.x = size;										e.sourcePositionVariance.y = size;		

		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		e.speed = 0;															e.speedVariance = 0;
		// Size grows from 1.0 varying by 0.3 to 3.2 varying by 0.4, along the OutBack curve.
		e.startParticleSize = 1.0f;												e.startParticleSizeVariance = 0.3f;
		e.finishParticleSize = 3.2f;											e.finishParticleSizeVariance = 0.4f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodOutBack;
		
		// RGB is 0 at both ends while alpha drops from 1 to 0 along InQuint, so the fade is
		// concentrated late in each particle's life.
		e.startColor.a = 1.0f; e.startColor.b = 0.0f; e.startColor.g = 0.0f; e.startColor.r = 0.0f;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 0.0f; e.finishColor.g = 0.0f; e.finishColor.r = 0.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = false;
		e.colorEaseMethod = EaseMethods.easeMethodInQuint;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 0;														e.rotationEndVariance = 0;
		// Start and end rotation are 0 with easing fixed; only the start rotation has a variance,
		// of 30.
		e.rotationStart = 0;													e.rotationStartVariance = 30;
		e.rotationEaseMethod = EaseMethods.easeMethodFixed;
		e.radialAccelVariance = 0.0f;											e.radialAcceleration = 0.0f;					
		e.tangentialAccelVariance = 0.0f;										e.tangentialAcceleration = 0.0f;		
		
		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 2 / 0.45, about 4.44, and b = 2 / 0.10 = 20, so the rate is 20 per second and both
		// particles appear within the 0.10 seconds.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void InitEmitter_Theme_Unlocked_Sparkle_Blast(ParticleEmitter e, Vector2 pos, float size, Color c)
	{
		// Linear burst of 20 particles in the caller's colour, spawned with the Circle spawn type.
		// A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.7f;
		e.particleLifespanVariance = 0.3f;
		e.duration = 0.01f;
		e.maxParticles = 20;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		// Circle spawn type is used, with position variance a quarter of size on each axis.
		e.spawnType = EmitterSpawnTypes.Circle;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size*0.25f;								e.sourcePositionVariance.y = size*0.25f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		// Speed equals size varying by 40 percent: size 100 gives 100 varying by 40.
		e.speed = size;															e.speedVariance = size*0.4f;
		e.startParticleSize = 1.0f;												e.startParticleSizeVariance = 0.5f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// The whole colour c, including its alpha, becomes the start colour; startColorVariance is
		// not assigned here and keeps its earlier value.
		e.startColor = c;
		// The finish keeps c's RGB with alpha 0, so particles fade along InCirc without changing
		// hue.
		e.finishColor.a = 0.0f; e.finishColor.b = c.b; e.finishColor.g = c.g; e.finishColor.r = c.r;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 20 / 0.7, about 28.6, and b = 20 / 0.01 = 2000, so the rate is 2000 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void InitEmitter_Theme_Unlocked_Sparkle_Spray(ParticleEmitter e, Vector2 pos, Color c)
	{
		// Continuous slow spray of up to 30 particles in the caller's colour. A null emitter is
		// ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 1.2f;
		e.particleLifespanVariance = 0.25f;
		// A negative duration makes b negative, so the rate comes from maxParticles over
		// particleLifespan.
		e.duration = -1;
		e.maxParticles = 30;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Circle;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Circle spawn with a small variance of 2 on each axis.
		e.sourcePositionVariance.x = 2.0f;										e.sourcePositionVariance.y = 2.0f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutSine;
		// Speed 50 varies by 30, with OutSine movement easing.
		e.speed = 50;															e.speedVariance = 30;
		e.startParticleSize = 0.95f;											e.startParticleSizeVariance = 0.25f;
		// Size eases from 0.95 to 0.25 along InSine rather than down to 0.
		e.finishParticleSize = 0.25f;											e.finishParticleSizeVariance = 0.05f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInSine;
		
		// Start colour is c including its alpha; neither colour variance is assigned here, so both
		// keep earlier values.
		e.startColor = c;
		e.finishColor.a = 0.0f; e.finishColor.b = c.b; e.finishColor.g = c.g; e.finishColor.r = c.r;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 30 / 1.2 = 25 and b = 30 / -1 = -30, so the rate is 25 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void InitEmitter_Spaceship_Engine(ParticleEmitter e, Vector2 pos, Color c)
	{
		// Continuous trail of up to 10 particles in the caller's colour, all moving in one fixed
		// direction. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 0.5f;
		// Lifespan has no variance, so every particle lasts exactly 0.5 seconds.
		e.particleLifespanVariance = 0.0f;
		e.duration = -1.0f;
		e.maxParticles = 10;
		
		// Direction is fixed at -90 with no spread.
		e.angle = -90;
		e.angleVariance = 0;
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Circle;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Only a small horizontal jitter of 0.25 is applied at spawn, none vertically.
		e.sourcePositionVariance.x = 0.25f;										e.sourcePositionVariance.y = 0.0f;		

		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		// Speed 10 with no variance, moving linearly.
		e.speed = 10.0f;														e.speedVariance = 0;
		// Size goes linearly from 0.6 to 0.
		e.startParticleSize = 0.60f;											e.startParticleSizeVariance = 0.0f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
		
		// Start is c with its own alpha and the finish has c's RGB with alpha 0; colour variances
		// are not assigned here.
		e.startColor = c;
		e.finishColor.a = 0.0f; e.finishColor.b = c.b; e.finishColor.g = c.g; e.finishColor.r = c.r;
		e.fadeParticlesIn = false;
		e.colorEaseMethod = EaseMethods.easeMethodLinear;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 0;														e.rotationEndVariance = 0;
		e.rotationStart = 0;													e.rotationStartVariance = 0;
		e.rotationEaseMethod = EaseMethods.easeMethodFixed;
		// A radial acceleration of -150 still applies, although the direction itself has no
		// spread.
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 10 / 0.5 = 20 and b = 10 / -1 = -10, so the rate is 20 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	
	public static void initEmitter_Blast_Dust(ParticleEmitter e, Vector2 pos, float size, Color col)
	{
		// Linear burst of 15 particles in the caller's RGB that spread in all directions and fade.
		// A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.85f;
		e.particleLifespanVariance = 0.3f;
		e.duration = 0.01f;
		e.maxParticles = 15;
		
		e.angle = 360;
		e.angleVariance = 360;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Position spread is a quarter of size on each axis: size 80 gives 20.
		e.sourcePositionVariance.x = size*0.25f;								e.sourcePositionVariance.y = size*0.25f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
		// Speed equals size varying by 10 percent, with OutQuint easing.
		e.speed = size;															e.speedVariance = size*0.1f;
		// Start size 0.3 varies by 0.3, so some particles start at or near zero size.
		e.startParticleSize = 0.3f;												e.startParticleSizeVariance = 0.3f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// col's alpha is ignored; alpha runs from 1 to 0 along InCirc while RGB stays col's.
		e.startColor.a = 1.0f; e.startColor.b = col.b; e.startColor.g = col.g; e.startColor.r = col.r;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = col.b; e.finishColor.g = col.g; e.finishColor.r = col.r;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 15 / 0.85, about 17.6, and b = 15 / 0.01 = 1500, so the rate is 1500 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void initEmitter_Bullet_Hit(ParticleEmitter e, Vector2 pos, float size, float particleSize, Color col, float rotation)
	{
		// Three particles aimed along the given rotation, sized by the caller. A null emitter is
		// ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		// Lifespan 0.25 varies by 0.05, among the shortest in the class.
		e.particleLifespan = 0.25f;
		e.particleLifespanVariance = 0.05f;
		e.duration = 0.01f;
		e.maxParticles = 3;
		
		e.angle = rotation;
		// Direction is rotation with a variance of only 5.
		e.angleVariance = 5;	
		
		// This is the one emitter here with non-zero x gravity, set to 500 with zero y.
		e.gravity.x = 500;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		// Position spread is a quarter of size on each axis.
		e.sourcePositionVariance.x = size*0.25f;								e.sourcePositionVariance.y = size*0.25f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutSine;
		e.speed = size;															e.speedVariance = size*0.1f;
		// Start size varies by 20 percent of particleSize: particleSize 2 gives 2 varying by 0.4,
		// shrinking to 0 along InCubic.
		e.startParticleSize = particleSize;										e.startParticleSizeVariance = particleSize*0.2f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCubic;
		
		// col's alpha is ignored; alpha runs from 1 to 0.
		e.startColor.a = 1.0f; e.startColor.b = col.b; e.startColor.g = col.g; e.startColor.r = col.r;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = col.b; e.finishColor.g = col.g; e.finishColor.r = col.r;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 3 / 0.25 = 12 and b = 3 / 0.01 = 300, so the rate is 300 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void initEmitter_Ball_Hit(ParticleEmitter e, Vector2 pos, float size, float particleSize, Color col)
	{
		// Five particles spreading around 90 with downward gravity and a constant size. A null
		// emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;
		
		e.particleLifespan = 0.25f;
		e.particleLifespanVariance = 0.05f;
		e.duration = 0.01f;
		e.maxParticles = 5;
		
		e.angle = 90;
		// Centred at 90 with a variance of 70.
		e.angleVariance = 70;	
		
		e.gravity.x = 0.0f;
		// Gravity of -500 on y only.
		e.gravity.y = -500;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = pos.x;												e.sourcePosition.y = pos.y;
		e.sourcePositionVariance.x = size*0.25f;								e.sourcePositionVariance.y = size*0.25f;		

		e.moveEaseMethod = EaseMethods.easeMethodOutSine;
		e.speed = size;															e.speedVariance = size*0.1f;
		// Start and finish size are both particleSize with no variance, so size stays constant
		// despite the InCubic easing.
		e.startParticleSize = particleSize;										e.startParticleSizeVariance = 0.0f;
		e.finishParticleSize = particleSize;									e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCubic;
		
		// col's alpha is ignored; alpha runs from 1 to 0 along InCirc.
		e.startColor.a = 1.0f; e.startColor.b = col.b; e.startColor.g = col.g; e.startColor.r = col.r;
		e.startColorVariance.a = 0.0f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = col.b; e.finishColor.g = col.g; e.finishColor.r = col.r;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 0.0f;												e.rotatePerSecondVariance = 0.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 5 / 0.25 = 20 and b = 5 / 0.01 = 500, so the rate is 500 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Volcano_Smoke(ParticleEmitter e, float x, float y)
	{
		// Continuous smoke of up to 20 particles in a fixed grey-blue colour from the point (x,
		// y). A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 2.0f;
		// Lifespan 2.0 varies by 0.5, the longest-lived particles in the class.
		e.particleLifespanVariance = 0.5f;
		e.duration = -1;
		e.maxParticles = 20;
		
		// Direction 70 varies by 10, with a constant speed of 50.
		e.angle = 70;
		e.angleVariance = 10;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		// Position comes straight from x and y with no variance.
		e.sourcePosition.x = x;													e.sourcePosition.y = y;
		e.sourcePositionVariance.x = 0;											e.sourcePositionVariance.y = 0;		

		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		e.speed = 50;															e.speedVariance = 0;
		e.startParticleSize = 0.5f;												e.startParticleSizeVariance = 0.25f;
		// Size grows from 0.5 to 0.75, each varying by 0.25, along InCirc.
		e.finishParticleSize = 0.75f;											e.finishParticleSizeVariance = 0.25f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// Colour is fixed in the method; start alpha 0.4 varies by 0.2 and falls to 0 at finish.
		e.startColor.a = 0.4f; e.startColor.b = 0.54f; e.startColor.g = 0.58f; e.startColor.r = 0.51f;
		e.startColorVariance.a = 0.2f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 0.54f; e.finishColor.g = 0.58f; e.finishColor.r = 0.51f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		// Spin is 5000 varying by 1000, with rotationType set to PerSecond here.
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 1000.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 20 / 2.0 = 10 and b = 20 / -1 = -20, so the rate is 10 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Smoke(ParticleEmitter e, float x, float y, Color col, float size)
	{
		// Same continuous smoke as the volcano version but with caller-chosen colour and size and
		// at most 10 particles. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Linear;

		e.particleLifespan = 2.0f;
		e.particleLifespanVariance = 0.5f;
		e.duration = -1;
		e.maxParticles = 10;
		
		e.angle = 70;
		e.angleVariance = 10;	
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = x;													e.sourcePosition.y = y;
		e.sourcePositionVariance.x = 0;											e.sourcePositionVariance.y = 0;		

		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		e.speed = 50;															e.speedVariance = 0;
		// Start size is size varying by half of it.
		e.startParticleSize = size;												e.startParticleSizeVariance = size*0.5f;
		// Finish size is size varying by twice size: size 0.5 gives 0.5 varying by 1.0, so finish
		// sizes range far more widely than start sizes.
		e.finishParticleSize = size;											e.finishParticleSizeVariance = size*2;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// All four channels, alpha included, come from col at start; alpha varies by 0.2 and ends
		// at 0.
		e.startColor.a = col.a; e.startColor.b = col.b; e.startColor.g = col.g; e.startColor.r = col.r;
		e.startColorVariance.a = 0.2f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = col.b; e.finishColor.g = col.g; e.finishColor.r = col.r;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 1000.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = -150;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;

		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 10 / 2.0 = 5 and b = 10 / -1 = -10, so the rate is 5 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Freeze(ParticleEmitter e, float x, float width, int maxParticles)
	{
		// Gravity emitter that fills a vertical strip centred on x for 9.5 seconds with small
		// falling particles. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Gravity;

		e.particleLifespan = 1.0f;
		e.particleLifespanVariance = 0.5f;
		// Duration 9.5 is well above the 1.0-second lifespan, so a wins in the rate calculation.
		e.duration = 9.5f;
		e.maxParticles = maxParticles;
		
		e.angle = 90;
		e.angleVariance = 0;
		
		e.gravity.x = 0.0f;
		// Gravity of -50 gives a gentle pull in negative y.
		e.gravity.y = -50;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = x;													e.sourcePosition.y = 0;
		// Spawn is centred at (x, 0), spread by half of width horizontally and by the game's half
		// height vertically: width 200 gives a variance of 100.
		e.sourcePositionVariance.x = width / 2;									e.sourcePositionVariance.y = JalneRen.Core.gameHalfHeight;		

		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0;															e.speedVariance = 0;
		// Particles start at 0.15 varying by 0.025 and shrink to 0.
		e.startParticleSize = 0.15f;											e.startParticleSizeVariance = 0.025f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// White with alpha 0.8 varying by 0.2, fading to 0.
		e.startColor.a = 0.8f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.2f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 1000.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = 0;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;
		
		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// With 40 particles, a = 40 / 1.0 = 40 and b = 40 / 9.5, about 4.2, so the rate is 40 per
		// second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
	
	public static void InitEmitter_Laser(ParticleEmitter e, float x, float width, int maxParticles)
	{
		// Same strip emitter as InitEmitter_Freeze, differing only in gravity sign and particle
		// size. A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Gravity;

		e.particleLifespan = 1.0f;
		e.particleLifespanVariance = 0.5f;
		e.duration = 9.5f;
		e.maxParticles = maxParticles;
		
		e.angle = 90;
		e.angleVariance = 0;
		
		e.gravity.x = 0.0f;
		// Gravity is +100 on y, opposite in sign to the freeze effect's -50.
		e.gravity.y = 100;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = x;													e.sourcePosition.y = 0;
		// Spawn spread matches InitEmitter_Freeze: half of width horizontally, game half height
		// vertically, centred at y 0.
		e.sourcePositionVariance.x = width / 2;									e.sourcePositionVariance.y = JalneRen.Core.gameHalfHeight;		

		e.moveEaseMethod = EaseMethods.easeMethodFixed;
		e.speed = 0;															e.speedVariance = 0;
		// Start size 0.5 varies by 0.15, larger than the freeze particles.
		e.startParticleSize = 0.5f;												e.startParticleSizeVariance = 0.15f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.startColor.a = 0.8f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.2f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 1000.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = 0;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;
		
		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// With 40 particles, a = 40 and b = 40 / 9.5, about 4.2, so the rate is 40 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}

	public static void InitEmitter_PowerUpBall(ParticleEmitter e, float x, float y)
	{
		// Continuous gravity-type emitter with zero gravity, releasing small white particles
		// around (x, y). A null emitter is ignored.
		if (e == null) return;
		
		e.emitterType = ParticleTypes.Gravity;
		
		e.particleLifespan = 0.5f;
		e.particleLifespanVariance = 0.15f;
		e.duration = -1;
		e.maxParticles = 20;
		
		e.angle = 0;
		// Direction 0 varies by 30, with speed 20 varying by 5.
		e.angleVariance = 30;
		
		e.gravity.x = 0.0f;
		e.gravity.y = 0.0f;
		
		e.spawnType = EmitterSpawnTypes.Point;
		e.sourcePosition.x = x;													e.sourcePosition.y = y;
		// Spawn points spread by 20 on each axis around (x, y).
		e.sourcePositionVariance.x = 20;										e.sourcePositionVariance.y = 20;		
		
		e.moveEaseMethod = EaseMethods.easeMethodLinear;
		e.speed = 20;															e.speedVariance = 5;
		e.startParticleSize = 0.35f;											e.startParticleSizeVariance = 0.05f;
		e.finishParticleSize = 0.0f;											e.finishParticleSizeVariance = 0.0f;
		e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
		
		// White with alpha 0.8 varying by 0.2, fading to 0.
		e.startColor.a = 0.8f; e.startColor.b = 1.0f; e.startColor.g = 1.0f; e.startColor.r = 1.0f;
		e.startColorVariance.a = 0.2f; e.startColorVariance.b = 0.0f; e.startColorVariance.g = 0.0f; e.startColorVariance.r = 0.0f;
		e.finishColor.a = 0.0f; e.finishColor.b = 1.0f; e.finishColor.g = 1.0f; e.finishColor.r = 1.0f;
		e.finishColorVariance.a = 0.0f; e.finishColorVariance.b = 0.0f; e.finishColorVariance.g = 0.0f; e.finishColorVariance.r = 0.0f;
		e.fadeParticlesIn = true;
		e.colorEaseMethod = EaseMethods.easeMethodInCirc;
		
		e.maxRadius = 0.0f;														e.maxRadiusVariance = 0.0f;
		e.minRadius = 0.0f;
		// Spin is 5000 varying by 1000, with rotationType set to PerSecond here.
		e.rotatePerSecond = 5000.0f;											e.rotatePerSecondVariance = 1000.0f;
		e.rotationEnd = 90;														e.rotationEndVariance = 90;
		e.rotationStart = 90;													e.rotationStartVariance = 90;
		e.rotationType = RotationTypes.PerSecond;
		e.rotationEaseMethod = EaseMethods.easeMethodLinear;
		e.radialAccelVariance = 0;												e.radialAcceleration = 0;					
		e.tangentialAccelVariance = 0;											e.tangentialAcceleration = 0;
		
		// Emission rate of (maxParticles / particleLifespan) particles per second. 
		// If duration is short, the minimum emission rate is (maxParticles / duration)
		float a = (float)e.maxParticles / e.particleLifespan;
		float b = (float)e.maxParticles / e.duration;
		// a = 20 / 0.5 = 40 and b = 20 / -1 = -20, so the rate is 40 per second.
		e.emissionRate = Mathf.Max(a, b);
		e.emitCounter = 0;
		e.elapsedTime = 0;
		e.particleCount = 0;
	}
}
