/*
 * Draws a strip of wave sprites that scrolls sideways in a loop. Update, which the owner must
 * call, advances a phase in [0, 1) by time times speed, and PositionWaves shifts every middle
 * sprite right by phase times wave width. The two wipe sprites at the strip's edges trade places
 * in height and crop as the phase moves. Near phase 1 each middle sprite reaches where the next
 * one started at phase 0, so wrapping repeats the start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalneRen
{
    public class Waves : FContainer
    {
        private FWipeSprite _left;
        private FWipeSprite _right;
        private List<FSprite> _middle;

        private float _waveProgress;

        private float _waveWidth;
        private float _waveHeight;
        private float _totalWidth;

        public float speed = 1;

        public Waves(int nrOfWaves, Color waveColor)
        {
            _left = new FWipeSprite("Wave");
            _left.color = waveColor;
            AddChild(_left);

            _right = new FWipeSprite("Wave");
            _right.color = waveColor;
            AddChild(_right);

            _middle = new List<FSprite>();
            for (int i = 0; i < nrOfWaves; i++)
            {
                FSprite wave = new FSprite("Wave");
                wave.color = waveColor;

                _middle.Add(wave);
                AddChild(wave);
            }

            // Sizes are read from one sprite; all of them use the same element.
            _waveWidth = _right.width;
            _waveHeight = _right.height;

            // Middle waves span this width centered on the origin, e.g. 4 waves 64 wide span -128
            // to 128.
            _totalWidth = _middle.Count * _waveWidth;

            PositionWaves();
        }

        public float waveWidth
        {
            get
            {
                return _waveWidth;
            }
        }

        public float waveHeight
        {
            get
            {
                return _waveHeight;
            }
        }

        public float totalWidth
        {
            get
            {
                return _totalWidth;
            }
        }

        private void PositionWaves()
        {
            // With no middle waves nothing is positioned.
            if (_middle.Count > 0)
            {
                // The phase terms cancel, so x is always -totalWidth/2; as phase goes 0 to 1 this
                // sprite rises from one wave height below to 0 and its wipe goes 0 to 1.
                _left.x = -_totalWidth * 0.5f - _waveWidth + _waveProgress * _waveWidth + (1 - _waveProgress) * _waveWidth;
                _left.y = (1 - _waveProgress) * -_waveHeight;
                _left.wipeTopAmount = _waveProgress;

                for (int i = 0; i < _middle.Count; i++)
                {
                    FSprite wave = _middle[i];
                    wave.x = -_totalWidth * 0.5f + i * _waveWidth + _waveProgress * _waveWidth;
                }

                // Here too the terms cancel, leaving x at totalWidth/2; this sprite does the
                // reverse, sinking and wiping from 1 to 0.
                _right.x = _totalWidth * 0.5f + _waveProgress * _waveWidth - _waveProgress * _waveWidth;
                _right.y = _waveProgress * -_waveHeight;
                _right.wipeTopAmount = 1 - _waveProgress;
            }
        }

        public void Update()
        {
            _waveProgress += Core.time * speed;

            // Wraps the phase, e.g. 0.98 plus 0.05 becomes 0.03.
            _waveProgress = RXMath.Mod(_waveProgress, 1);

            PositionWaves();
        }
    }
}
