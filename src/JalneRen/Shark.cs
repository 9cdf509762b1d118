/*
 * A background shark passing through a patch of waves. Show starts a run only when idle: it picks
 * a direction and, in 75% of runs, shows the shark tinted toward the haze colour by depth. Update,
 * called by the owner, advances the run, fades it in and out, slides and bobs the shark, and goes
 * idle again when progress reaches 1.
 */
using UnityEngine;
using JsonFx.Json;
using Voodoo.Sauce;
namespace JalneRen
{
public class Shark : FContainer
{
	private FWipeSprite _shark;
	private float _sharkWidth;
	private Waves _waves;
	private float _progress;
	private Color _sharkColor = RXColor.GetColorFromHex(0x555658);
	private Color _hazeColor;
	public bool idle = true;
	private int dir = 1;
	
	public Shark (Color waveColor, Color hazeColor)
	{
		_hazeColor = hazeColor;
		_shark = new FWipeSprite("Shark");
		AddChild(_shark);
		
		_sharkWidth = _shark.width;
		
		_waves = new Waves(5, waveColor);
		AddChild(_waves);
		_waves.isVisible = false;
		
		_shark.isVisible = false;
	}
	
	public void Show(float depth)
	{
		if (idle)
		{
			_progress = 0f;
			idle = false;
			dir = (int)NMRandom.PlusMin();
			_waves.speed = dir;
			_shark.scaleX = dir;
			_waves.isVisible = true;
			
			// In the other 25% of runs only the waves play.
			if (NMRandom.Int(100) < 75)
			{
				_shark.isVisible = true;
				_shark.color = Color.Lerp(_sharkColor, _hazeColor, depth * 0.5f);
			}
		}
	}
	
	public void Update()
	{
		_waves.Update();
		
		if (!idle)
		{
			// A run ends when the accumulated Core.time reaches about 3.33. Alpha fades in over
			// the first 5% and out over the last 5%; for example, progress 0.02 gives 0.4 and 0.97
			// gives 0.6.
			_progress += Core.time * 0.3f;
			
			float alpha = 0f;
				
			if (_progress < 0.05f)
			{
				alpha = NMMath.Lerp(0f, 1f, _progress * 20f);
			}
			else if (_progress > 0.95f)
			{
				alpha = NMMath.Lerp(1f, 0f, (_progress-0.95f) * 20f);
			}
			else
			{
				alpha = 1f;
			}
			
			// For dir above 0 the shark travels from the positive-x end of the waves to the
			// negative-x end, otherwise the other way, staying half its width inside each end.
			float pingPong = dir <= 0 ? 1f - _progress : _progress;
			
			_shark.x = NMMath.Lerp(_waves.totalWidth * 0.5f - _sharkWidth * 0.5f, -_waves.totalWidth * 0.5f + _sharkWidth * 0.5f, pingPong);

			// The bob adds a cosine swing of ±0.05, offset by -0.025, to the reveal amount, which
			// sets both how high the shark sits and how much of its top is wiped in.
			float sinAlpha = alpha - 0.025f + Mathf.Cos(_progress * 25f) * 0.05f;
			
			_shark.y = (1f - sinAlpha) * -_shark.height - _waves.waveHeight * 0.5f + _shark.height * 0.5f;
			
			_shark.wipeTopAmount = sinAlpha;
			
			_waves.alpha = alpha;

			if (_progress >= 1f)
			{
				_waves.isVisible = false;
				_shark.isVisible = false;
				idle = true;
			}
		}
	}
}
}
