/*
 * A single projectile node. Reset places it, derives its velocity from an angle and picks one of
 * three looks. OnAdded loads a prefab asynchronously and binds the resulting BulletObject, and
 * OnRemoved hands it back. Update moves the bullet each frame and sets obsolete once it leaves the
 * top. Reset must run before the node is added, because OnAdded loads from the _objectPath that
 * Reset stores.
 */
using System;
using System.Collections.Generic;
using Zensano;
using UnityEngine;

namespace JalneRen
{
	public class Bullet : FContainer
	{
		private FSprite _bullet;
		private FSprite _band;
		private float _speedX;
		private float _speedY;
		private int _power;
		private float _lifeTime;
		private bool _shifting;
		private float _shiftProgress;
		private float _shiftStartX;
		private float _shiftEndX;
		
		public bool obsolete;
		static int _candyCount;
		public BulletObject bulletObject;
		
		public Bullet ()
		{
			
			// Every bullet registers itself with GameRoomMgr as soon as it is constructed.
			GameRoomMgr.Instance.AddFNode(this);
			
			_bullet = new FSprite("Bullet");
			_bullet.color = Color.black;
			AddChild(_bullet);
			
			_band = new FSprite("Blank");
			_band.width = _bullet.width;
			_band.height = 1f;
			// The band sits just below the bullet sprite, half the bullet height plus half the
			// band height under its centre.
			_band.y = -_bullet.height*0.5f - _band.height*0.5f;
			AddChild(_band);
			_band.color = Color.white;
			
			// The first bullet constructed fills the shared palette once, with hues 0, 0.1 … 0.9
			// at full saturation and 0.65 lightness.
			if (_candyColors.Count <= 0) {
				for (int i = 0; i < 10; i++) {
					_candyColors.Add(RXColor.ColorFromHSL((i*0.1f), 1f, 0.65f));
				}
			}
		}
		
		static List<Color> _candyColors = new List<Color>();
		
		
		public int power {
			get {
				return _power;
			}
		}
		
		
		public void Reset(float xPosStart, float xPosEnd, float yPos, int power, float angle, string objectPath) {
			_objectPath = objectPath;
			
			x = xPosStart;
			_shifting = false;
			
			// When start and end x differ, Update eases the bullet sideways to the end x while it
			// also flies.
			if (xPosStart != xPosEnd) {
				_shifting = true;
				_shiftProgress = 0;
				_shiftStartX = xPosStart;
				_shiftEndX = xPosEnd;
			}
			
			y = yPos;
			
			// The angle is in degrees from straight up. Sin gives x and cos gives y, so 30° yields
			// speedX = 0.5·bulletSpeed and speedY ≈ 0.866·bulletSpeed.
			if (angle != 0) {
				float angleRad = NMMath.DegreesToRadians(angle);
				_speedX = Mathf.Sin(angleRad) * Core.bulletSpeed;
				_speedY = Mathf.Cos(angleRad) * Core.bulletSpeed;
				
				rotation = angle;
			} else {
				
				_speedX = 0f;
				_speedY = Core.bulletSpeed;
				
				rotation = 0f;
			}
			
			_power = power;
			
			obsolete = false;
			_lifeTime = 0;
			
			if (_power <= 1) {
				_band.color = ThemeManager.instance.textColor;
			} else {
				// Hue = (0.2 + power·0.1) mod 1. Power 2 gives 0.4 and power 8 gives 0, so the
				// band colors repeat every 10 power steps.
				_band.color = RXColor.ColorFromHSL(RXMath.Mod(0.2f + ((_power)*0.1f), 1f), 0.7f, 0.5f);
			}
			
			
			if (Core.useSpaceBullets) {
				_bullet.SetElementByName("Cannons/Space/Bullet");
				_bullet.scaleX = 0.5f;
				// Power/5 is clamped to 0..1. Power 0 gives scaleY 0.125 and power 5 or more gives
				// 1.
				_bullet.scaleY = NMMath.Lerp(0.25f, 2f, Mathf.Clamp01(power/5f)) * 0.5f;
				_bullet.color = Color.white;
				
				_band.isVisible = false;
				
				_bullet.shader = FShader.Additive;
				
			} else if (Core.useCandyBullets) {
				_candyCount++;
				
				_bullet.SetElementByName("Bullet3");
				_bullet.scaleX = 1f;
				_bullet.scaleY = 1f;
				// _candyCount is static and shared by all bullets, so successive bullets step
				// through the palette.
				_bullet.color = _candyColors[_candyCount%_candyColors.Count];
				
				_band.isVisible = false;
				
				_bullet.shader = FShader.Basic;
				
			} else {
				_bullet.SetElementByName("Bullet");
				_bullet.scaleX = 1f;
				_bullet.scaleY = 1f;
				_bullet.color = ThemeManager.instance.bulletColor;
				
				_band.isVisible = true;
				
				_bullet.shader = FShader.Basic;
			}
			
		}
		
		private string _objectPath;
		
		public override void OnAdded ()
		{
			base.OnAdded ();
			// If fx is null when the load callback runs, the loaded object is returned through
			// RemoveResource instead of bound.
			ResourceManager.LoadResource<GameObject> (_objectPath, false, (GameObject go) => {
				if (fx != null) {
					bulletObject = go.GetComponent<BulletObject> ();
					bulletObject.transform.SetParent (GameRoomMgr.Instance.bulletParent, false);
					bulletObject.Init (this,_objectPath);
				}
				else {
					ResourceManager.RemoveResource (_objectPath,false, go);
				}
			});
			
			
		}
		
		public override void OnRemoved ()
		{
			base.OnRemoved ();
			if (null != bulletObject) {
				// The object is released by the prefabPath recorded on the BulletObject.
				ResourceManager.RemoveResource (bulletObject.prefabPath,false, bulletObject.gameObject);
			}
			
			bulletObject = null;
		}
		
		public void Update()
		{
			if (_shifting) {
				// Progress gains 10 per second, so a shift lasts about 0.1 s before x snaps to the
				// end value.
				_shiftProgress += Core.time * 10f;
				
				x = NMMath.Lerp_ease(_shiftStartX, _shiftEndX, _shiftProgress, EaseMethods.easeMethodInCirc);
				
				if (_shiftProgress >= 1) {
					_shifting = false;
					x = _shiftEndX;
				}
			}
			
			x += _speedX * Core.time;
			y += _speedY * Core.time;
			
			_lifeTime += Core.time;
			
			// Both conditions are needed: past the top half-height and alive for more than 0.5 s.
			// The owner is expected to check obsolete and remove the bullet.
			if (y > Core.gameHalfHeight && _lifeTime > 0.5f) {
				obsolete = true;
			}
		}
	}
}
