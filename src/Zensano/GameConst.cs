/*
 * Static lookup data set up once by the static constructor: the root path for asset bundles under
 * persistentDataPath, and a fixed map from ball prefab resource paths to their colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zensano
{
	public class GameConst
	{
		public static string assetbundleRootPath;

		public static Dictionary<string, Color> ballColors;

		static GameConst()
		{
			assetbundleRootPath = Application.persistentDataPath + "//AssetBundles/";
			// Keys are resource paths of six ball prefabs. Indexing with any other path throws
			// KeyNotFoundException.
			Dictionary<string, Color> colors = new Dictionary<string, Color>();
			// Each color is opaque, because the three-argument Color constructor sets alpha to 1.
			colors.Add("Prefabs/Ball/Ball_01", new Color(0.8784314f, 0.4f, 0.5411765f));
			colors.Add("Prefabs/Ball/Ball_02", new Color(0.87058824f, 0.23137255f, 0.6862745f));
			colors.Add("Prefabs/Ball/Ball_03", new Color(0.8862745f, 0.7607843f, 0.28627452f));
			colors.Add("Prefabs/Ball/Ball_04", new Color(93f / 255f, 0.54901963f, 0.08627451f));
			colors.Add("Prefabs/Ball/Ball_05", new Color(0.93333334f, 0.4627451f, 0.5372549f));
			colors.Add("Prefabs/Ball/Ball_06", new Color(0.17254902f, 0.9019608f, 0.8901961f));
			ballColors = colors;
		}
	}
}
