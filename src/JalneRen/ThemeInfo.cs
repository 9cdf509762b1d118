/*
 * Holds one theme's definition, copied from the Themes JSON by ThemeData, together with its
 * progress: unlocked, unlockAnimationDone, used, record and selected. That progress survives
 * reloads because ThemeData saves the whole object. GetCurrentValue ties unlocking to statistics
 * by looking up, at run time, the member of Stats named by unlockStat.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JalneRen {
	public class ThemeInfo {
		///////////////////////////////////////////////////////
		public string themeId;
		public string textId;
		public bool unlocked;
		public bool unlockAnimationDone;
		public int used;
		public int record;
		
		///////////////////////////////////////////////////////
		public float ballTextOffsetY;
		public float backgroundOffsetY;
		
		///////////////////////////////////////////////////////
		public string unlockStat;
		/// <summary>
		/// Threshold that ThemeData.CheckForThemesToUnlock compares with GetCurrentValue.
		/// </summary>
		public int unlockValue;
		
		///////////////////////////////////////////////////////
		public bool selected;
		public string backgroundTopElement;
		public string backgroundBottomElement;
		public string backgroundTileElement;
		public string backgroundStretchedElement;
		public string cloudElement;
		public string ballElement;
		public string ballHighlightElement;
		public string ballExtraElement;
		
		///////////////////////////////////////////////////////
		public string preview;
		
		///////////////////////////////////////////////////////
		public string scenePrefab;
		public List<float> cameraTransform;
		public float cameraFieldOfView;
		public bool fogOpen;
		public List<float> fogColor;
		public int fogMode;
		public float fogStart;
		public float fogEnd;
		public float fogDensity;
		public string skybox;
		public List<float> ambientColor;
		///////////////////////////////////////////////////////

		public long GetCurrentValue() {
			FieldInfo field = Stats.instance.GetType().GetField(unlockStat);
			if (field != null) {
				object currentValue = field.GetValue(Stats.instance);
				Type type = currentValue.GetType();
				if (type.Equals(typeof(int)) || type.Equals(typeof(long))) {
					return (long) System.Convert.ChangeType(currentValue, typeof(long));
				}
			}
			PropertyInfo property = Stats.instance.GetType().GetProperty(unlockStat);
			if (property != null) {
				object currentValue = property.GetValue(Stats.instance, null);
				Type type = currentValue.GetType();
				if (type.Equals(typeof(int)) || type.Equals(typeof(long))) {
					return (long) System.Convert.ChangeType(currentValue, typeof(long));
				}
			}
			Debug.Log("WARNING: Unsupported stat type: " + unlockStat);
			return 0;
		}
	}
}
