/*
 * One phase field drives the whole life of the dialog, and _progress runs from 0 to 1 inside each
 * animated phase. HandleUpdate advances it and calls ApplyAnimation, which derives position, scale
 * and darkener alpha from it, around the rest pose saved at Show. Subclasses hook the four virtual
 * steps. The darkener is laid out each frame to undo the dialog's own offset and scale, so it
 * keeps covering the screen.
 */
using System;
using UnityEngine;

namespace JalneRen
{
    // A container shown over the game with an open and a close animation (a slide across the GUI
    // or a grow/shrink), driven frame by frame by the Futile update. A darkener behind it covers
    // the screen and fades with the animation; it is a button that swallows touches unless
    // _darkenConsumesClicks is turned off before Show. Steps: Show -> StartOpen -> (animation) ->
    // Opened; Hide -> StartClose -> (animation) -> Closed -> DialogClosed, raised once.
    public class Dialog : FContainer
    {
        /// <summary>
        /// In seconds; each frame adds at most MaxStep seconds, so a 0.5 s hitch moves an opening
        /// only 0.1 / 0.35 ≈ 29% on.
        /// </summary>
        private const float OpenDuration = 0.35f;
        private const float CloseDuration = 0.25f;
        private const float MaxStep = 0.1f;

        /// <summary>
        /// Nothing sets the phase back to Idle, so after the first Show later Show calls do
        /// nothing.
        /// </summary>
        private enum Phases { Idle, Opening, Open, Closing, Closed }

        protected FNode _darkener;
        protected Color _darkenColor = Color.black;
        protected float _darkenAlpha = 0.5f;
        protected bool _darkenConsumesClicks = true;

        private string _dialogId;
        private Phases _phase = Phases.Idle;
        private DialogAnimations _animation;
        private float _progress;
        private float _restX;
        private float _restY;
        private float _restScale = 1f;
        /// <summary>
        /// Keeps DialogClosed to a single raise even if a subclass calls Closed itself.
        /// </summary>
        private bool _closedRaised;

        public event Action<Dialog> DialogClosed;

        public Dialog(string dialogId)
        {
            _dialogId = dialogId;
        }

        public string dialogId
        {
            get { return _dialogId; }
        }

        // The position and scale at the time of Show are where the dialog rests while open.
        public void Show(DialogAnimations animation)
        {
            if (_phase != Phases.Idle)
            {
                return;
            }
            _animation = animation;
            // Saved before ApplyAnimation moves the dialog off its rest pose.
            _restX = x;
            _restY = y;
            _restScale = scale;
            CreateDarkener();
            _phase = Phases.Opening;
            _progress = 0f;
            ListenForUpdate(HandleUpdate);
            // Applied at once so the dialog sits at the opening start pose before the first update
            // draws it.
            ApplyAnimation();
            StartOpen();
        }

        public void Hide(DialogAnimations animation)
        {
            // Closing is allowed mid-opening; _progress starts again at 0, so the close runs its
            // full length.
            if (_phase != Phases.Opening && _phase != Phases.Open)
            {
                return;
            }
            _animation = animation;
            _phase = Phases.Closing;
            _progress = 0f;
            // No new update listener is added; the one from Show keeps driving the close.
            StartClose();
        }

        public virtual void StartOpen()
        {
        }

        public virtual void Opened()
        {
        }

        public virtual void StartClose()
        {
        }

        public virtual void Closed()
        {
            if (_closedRaised)
            {
                return;
            }
            _closedRaised = true;
            if (DialogClosed != null)
            {
                DialogClosed(this);
            }
        }

        public virtual void HandleUpdate()
        {
            if (_phase != Phases.Opening && _phase != Phases.Closing)
            {
                return;
            }
            float duration = _phase == Phases.Opening ? OpenDuration : CloseDuration;
            // At 60 fps, about 0.0167 s per frame, opening takes 0.35 / 0.0167 ≈ 21 frames.
            _progress = Mathf.Min(1f, _progress + Mathf.Min(Time.deltaTime, MaxStep) / duration);
            ApplyAnimation();
            if (_progress < 1f)
            {
                return;
            }
            // Opened or Closed runs after the last ApplyAnimation at progress 1, when the dialog
            // is already at its end pose.
            if (_phase == Phases.Opening)
            {
                _phase = Phases.Open;
                Opened();
            }
            else
            {
                _phase = Phases.Closed;
                Closed();
            }
        }

        override public void HandleAddedToStage()
        {
            base.HandleAddedToStage();
            // Removal drops the listener, so re-adding to the stage restores it once Show has run.
            if (_phase != Phases.Idle)
            {
                ListenForUpdate(HandleUpdate);
            }
        }

        override public void HandleRemovedFromStage()
        {
            RemoveListenForUpdate();
            base.HandleRemovedFromStage();
        }

        protected void AddDummy(float height, FSpacer spacer)
        {
            FSprite dummy = new FSprite("Empty");
            dummy.width = 0f;
            dummy.height = height;
            spacer.AddChild(dummy);
        }

        protected static float guiWidth
        {
            // Falls back to the screen size while Core's GUI size is zero or negative.
            get { return Core.guiWidth > 0f ? Core.guiWidth : Futile.screen.width; }
        }

        protected static float guiHeight
        {
            get { return Core.guiHeight > 0f ? Core.guiHeight : Futile.screen.height; }
        }

        private void CreateDarkener()
        {
            if (_darkener != null)
            {
                return;
            }
            FSprite sprite;
            if (_darkenConsumesClicks)
            {
                FButton button = new FButton("Blank");
                // A zero expansion makes the touch area exactly the sprite.
                button.expansionAmount = 0f;
                sprite = button.sprite;
                _darkener = button;
            }
            else
            {
                sprite = new FSprite("Blank");
                _darkener = sprite;
            }
            sprite.width = guiWidth;
            sprite.height = guiHeight;
            sprite.color = _darkenColor;
            _darkener.alpha = 0f;
            // Index 0 places the darkener behind every other child.
            AddChildAtIndex(_darkener, 0);
        }

        // "shown" goes from 0 (away) to 1 (at rest). Slides come in from the side opposite their
        // direction and leave towards it; the darkener stays over the screen centre at full size.
        private void ApplyAnimation()
        {
            bool opening = _phase == Phases.Opening;
            bool grow = _animation == DialogAnimations.GrowShrink;
            float shown;
            if (opening)
            {
                // Only grow-in uses OutBack; every close eases with InQuad.
                shown = grow ? NMMath.EaseOutBack(_progress) : NMMath.EaseOutCubic(_progress);
            }
            else
            {
                shown = 1f - NMMath.EaseInQuad(_progress);
            }
            float dx = 0f;
            float dy = 0f;
            switch (_animation)
            {
                case DialogAnimations.SlideDown:
                    // Opening with SlideDown starts one GUI height above rest and moves down;
                    // closing leaves downwards. With guiHeight 1334 and shown 0.5, y = restY +
                    // 667.
                    dy = opening ? guiHeight : -guiHeight;
                    break;
                case DialogAnimations.SlideUp:
                    dy = opening ? -guiHeight : guiHeight;
                    break;
                case DialogAnimations.SlideLeft:
                    dx = opening ? guiWidth : -guiWidth;
                    break;
                case DialogAnimations.SlideRight:
                    dx = opening ? -guiWidth : guiWidth;
                    break;
            }
            x = _restX + dx * (1f - shown);
            y = _restY + dy * (1f - shown);
            // Clamped at 0 so a grow scale never goes negative.
            scale = grow ? _restScale * Mathf.Max(0f, shown) : _restScale;
            if (_darkener != null)
            {
                // The floor of 0.01 caps inverse at 100 while a grow is at scale 0, avoiding a
                // division by zero.
                float inverse = 1f / Mathf.Max(scale, 0.01f);
                _darkener.scale = inverse;
                _darkener.x = -x * inverse;
                _darkener.y = -y * inverse;
                // Clamp01 keeps an OutBack overshoot past 1 from taking alpha above _darkenAlpha.
                _darkener.alpha = _darkenAlpha * Mathf.Clamp01(shown);
            }
        }
    }
}
