/*
 * Shows queued notifications in a bar that slides down from the top of the screen, one at a time.
 * Messages are pooled `Message` records kept in a FIFO list. The owner must call `Update` every
 * frame with the elapsed time, because nothing here registers it. When idle, `Update` takes the
 * next entry, lays out the sprites for its type and computes the hidden and shown Y. It then steps
 * the entry through Delay, Appearing, Showing and Disappearing, and at the end returns the entry
 * to the pool and detaches the bar from the stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalneRen
{
  public class MessageBar : FContainer
  {
    /// <summary>
    /// Lazily created by `instance` and cleared by `Destroy`, so at most one bar exists at a time.
    /// </summary>
    private static MessageBar _instance;

    public Color headerColor = Color.yellow;
    public Color textColor = Color.white;

    private enum MessageTypes
    {
      Message,
      Progress
    }

    /// <summary>
    /// States run strictly in declaration order, and each transition resets `_progress` to zero.
    /// </summary>
    private enum MessageStates
    {
      Delay,
      Appearing,
      Showing,
      Disappearing
    }

    private FSliceSprite _background;
    private FSpacer _spacerMain;

    private FSprite _badge;

    private FSpacer _spacerText;
    private NMLabel _labelHeader;
    private NMLabel _labelText;

    // declare our object pool with all the parameters
    private ObjectPool<Message> _messagePool = new ObjectPool<Message>(new Func<Message>(delegate { return new Message(); }), 0);
    private List<Message> _messageQueue = new List<Message>();

    /// <summary>
    /// Entry being shown, or null when idle; `Update` dequeues a new one only while this is null.
    /// </summary>
    private Message _message;

    /// <summary>
    /// Y positions of `_spacerMain` when hidden above the screen and when fully shown, recomputed
    /// for every dequeued entry.
    /// </summary>
    private float _startY;
    private float _endY;
    /// <summary>
    /// Shared timer for the current state: seconds in Delay and Showing, and a 0-to-1 animation
    /// fraction in Appearing and Disappearing.
    /// </summary>
    private float _progress;

    /// <summary>
    /// One queued notification; its fields are overwritten on each reuse from the pool, so both Add
    /// methods must set every field.
    /// </summary>
    class Message
    {
      public MessageTypes messageType;

      public string header;
      public string text;

      public float startPercentage;
      public float endPercentage;

      public string badgeElement;
      public float badgeScale;

      public string challengeId;

      /// <summary>
      /// `time` is how many seconds the entry stays in Showing; `delay` is how many seconds it
      /// waits in Delay before sliding in.
      /// </summary>
      public float time;
      public float delay;

      public MessageStates state;
    }

    /// <summary>
    /// Private, so the only way to get a bar is `instance`.
    /// </summary>
    private MessageBar()
    {
    }

    public static MessageBar instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new MessageBar();
        }

        return _instance;
      }
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
      base.Redraw(shouldForceDirty, shouldUpdateDepth);
    }

    /// <summary>
    /// Detaches the bar and drops the singleton. The next `instance` access builds a new bar with
    /// an empty queue, and `Init` runs again on its first message.
    /// </summary>
    public void Destroy()
    {
      RemoveFromContainer();
      _instance = null;
    }

    /// <summary>
    /// False during Disappearing, so a caller can treat a bar that is sliding out as already
    /// closed.
    /// </summary>
    public bool IsMessageOpen()
    {
      return _message != null && (_message.state == MessageStates.Delay || _message.state == MessageStates.Appearing || _message.state == MessageStates.Showing);
    }

    public int GetQueueLength()
    {
      return _messageQueue.Count;
    }

    /// <summary>
    /// Does nothing until assets are loaded, so messages added earlier are dropped rather than
    /// deferred. Plain messages never wait in Delay.
    /// </summary>
    public void AddMessageToQueue(string header, string text, string badgeElement, float badgeScale, float time = 3.0f)
    {
      if (!Assets.instance.loaded)
        return;
      Message m = _messagePool.GetObject();
      // pooled message class specific call
      m.messageType = MessageTypes.Message;
      m.header = header;
      m.text = text;
      m.badgeElement = badgeElement;
      m.badgeScale = badgeScale;
      m.challengeId = null;
      m.time = time;
      m.delay = 0f;
      m.state = MessageStates.Delay;

      _messageQueue.Add(m);
    }

    /// <summary>
    /// `text` must be a format string with a `{0}` slot, which receives the percentage formatted
    /// with "N1" (one decimal place).
    /// </summary>
    public void AddProgressToQueue(string text, float startPercentage, float endPercentage, float delay, float time = 3.0f)
    {
      if (!Assets.instance.loaded)
        return;
      Message m = _messagePool.GetObject();

      m.messageType = MessageTypes.Progress;
      m.header = string.Empty;
      m.text = text;
      m.startPercentage = startPercentage;
      m.endPercentage = endPercentage;
      m.badgeElement = null;
      m.badgeScale = 0f;
      m.challengeId = null;
      m.time = time;
      m.delay = delay;
      m.state = MessageStates.Delay;

      _messageQueue.Add(m);
    }

    /// <summary>
    /// Zeroing the timer makes Showing switch to Disappearing on its next frame. If the entry is
    /// still in Delay or Appearing, it shows for only one frame once it arrives.
    /// </summary>
    public void RemoveMessage()
    {
      if (_message != null)
      {
        _message.time = 0.0f;
      }
    }

    /// <summary>
    /// Builds the sprite tree once, on the first dequeue. The labels keep their resources when
    /// removed from the stage, because each dequeue detaches and re-adds them.
    /// </summary>
    private void Init()
    {
      _spacerMain = new FSpacer(FSpacerType.Horizontal);
      _spacerMain.autoUpdate = false;
      _spacerMain.spacing = Defines.GUI_SPACING;
      _spacerMain.marginBottom = Defines.GUI_SPACING;
      _spacerMain.marginTop = Defines.GUI_SPACING;
      AddChild(_spacerMain);
      // Parks the bar above the visible area until a message positions it.
      _spacerMain.y = Futile.screen.height;

      _background = new FSliceSprite("Blank", Futile.screen.width, 100, 0, 30, 0, 30);
      _background.color = Color.black;
      _background.alpha = 0.5f;
      _spacerMain.AddStaticChild(_background);

      _badge = new FSprite("Blank");
      _spacerMain.AddChild(_badge);

      _spacerText = new FSpacer(FSpacerType.Vertical);
      _spacerText.spacing = Defines.GUI_SPACING * 2;
      _spacerMain.AddChild(_spacerText);

      _labelHeader = new NMLabel(Assets.font, string.Empty, Defines.textFontSizeSmall);
      _labelHeader.shouldDestroyOnRemoveFromStage = false;
      _labelHeader.color = ThemeManager.instance.headerColor;
      _labelHeader.textAlignment = TextAlignment.Left;
      _spacerText.AddChild(_labelHeader);

      _labelText = new NMLabel(Assets.font, string.Empty, Defines.textFontSizeSmall);
      _labelText.shouldDestroyOnRemoveFromStage = false;
      _labelText.textAlignment = TextAlignment.Left;
      _labelText.color = ThemeManager.instance.textColor;
      _spacerText.AddChild(_labelText);
    }

    public void Update(float time)
    {
      if (_message != null)
      {
        switch (_message.state)
        {
          case MessageStates.Delay:
            _progress += time;
            // Plain messages have zero delay, so they pass this check on the first frame.
            if (_progress >= _message.delay)
            {
              _message.state = MessageStates.Appearing;
              _progress = 0f;
            }
            break;

          case MessageStates.Appearing:
            // Attaches to the stage only when the slide-in starts, so a bar waiting in Delay is
            // not drawn.
            if (stage == null)
            {
              BallBlastMain.stageMessageBar.AddChild(this);
            }
            // The factor of 5 makes the slide take 0.2 s.
            _progress += time * 5f;
            _spacerMain.y = Mathf.Lerp(_startY, _endY, NMMath.EaseOutSine(_progress));
            if (_progress >= 1f)
            {
              _message.state = MessageStates.Showing;
              _progress = 0f;
            }
            break;
          case MessageStates.Showing:
            _message.time -= time;
            _spacerMain.y = _endY;

            if (_message.messageType == MessageTypes.Progress)
            {
              float progressLast = _progress;
              _progress += time;
              // For Progress entries, the percentage stays at its start value for 0.5 s, then
              // ramps to the end value over the next 0.5 s. For example, with start 20 and end 50,
              // at 0.75 s the label reads 35.0.
              if (_progress > 0.5f && _progress < 1f)
              {
                float progress = (_progress - 0.5f) * 2f;
                float percentage = NMMath.Lerp(_message.startPercentage, _message.endPercentage, progress);
                _labelText.text = string.Format(_message.text, percentage.ToString("N1"));
              }
              // Writes the exact end value once, when the timer crosses 1 s, because the ramp
              // branch above stops before 1. If `time` is under 1 s, the bar starts leaving before
              // this runs.
              if (progressLast < 1f && _progress >= 1f)
              {
                _labelText.text = string.Format(_message.text, _message.endPercentage.ToString("N1"));
              }
            }

            if (_message.time <= 0f)
            {
              _message.state = MessageStates.Disappearing;
              _progress = 0f;
            }
            break;
          case MessageStates.Disappearing:
            // Mirror of Appearing: a 0.2 s slide back up to `_startY`.
            _progress += time * 5f;
            _spacerMain.y = Mathf.Lerp(_endY, _startY, NMMath.EaseInSine(_progress));
            if (_progress >= 1f)
            {
              // Resets the bar to the parked position and recycles the entry before detaching, so
              // the next dequeue starts from a known state.
              _spacerMain.y = Futile.screen.height;
              _messagePool.PutObject(_message);
              _message = null;
              // The next message's delay counts from zero.
              _progress = 0f;
              RemoveFromContainer();
            }
            break;
        }
      }
      else if (_messageQueue.Count > 0)
      {
        if (_spacerMain == null)
        {
          Init();
        }

        // Detaches every element from both spacers, so each type can re-add only the parts it
        // uses, in its own order.
        _spacerMain.RemoveAllChildren();
        _spacerText.RemoveAllChildren();

        _background.RemoveFromContainer();
        _badge.RemoveFromContainer();
        _labelText.RemoveFromContainer();
        _labelHeader.RemoveFromContainer();

        _background.color = Color.black;
        _labelText.color = ThemeManager.instance.textColor;
        _labelHeader.color = ThemeManager.instance.headerColor;

        // Takes the oldest entry first.
        _message = _messageQueue[0];
        _messageQueue.Remove(_message);

        switch (_message.messageType)
        {
          case MessageTypes.Message:
            _badge.SetElementByName(_message.badgeElement);
            _badge.scale = _message.badgeScale;
            // Space left for the text after the badge, the three spacing gaps around it and five
            // extra units.
            float textWidth = Futile.screen.width - _badge.width - Defines.GUI_SPACING * 3f - 5f;

            _spacerMain.AddChild(_badge);

            _labelHeader.text = _message.header;
            _spacerText.AddChild(_labelHeader);
            _labelText.text = _message.text;
            Effects.WrapToFitWidth(_labelText, textWidth);
            _spacerText.AddChild(_labelText);

            _spacerText.UpdatePositions();
            // Left-aligns both labels inside the vertical spacer: each label's centre is placed
            // half its own width in from the spacer's left edge.
            _labelText.x = (0f - _spacerText.width) * 0.5f + _labelText.width * 0.5f;
            _labelHeader.x = (0f - _spacerText.width) * 0.5f + _labelHeader.width * 0.5f;

            _spacerMain.AddChild(_spacerText);
            _spacerMain.UpdatePositions();

            // Pins the badge one spacing unit in from the left screen edge, then places the text
            // column two spacing units to its right.
            _badge.x = 0f - Futile.screen.halfWidth + _badge.width * 0.5f + Defines.GUI_SPACING;
            _spacerText.x = _badge.x + _badge.width * 0.5f + _spacerText.width * 0.5f + Defines.GUI_SPACING * 2f;

            _background.width = Futile.screen.width;
            _background.height = _spacerMain.height + Defines.GUI_SPACING * 1f;
            _badge.y = _spacerMain.height * 0.5f - _badge.height * 0.5f - Defines.GUI_SPACING;

            // `_startY` puts the bar just above the top edge. For example, with a half-height of
            // 568 and a background height of 100, it is 618, and `_endY` is 518 minus the
            // safe-area inset.
            _startY = Futile.screen.halfHeight + _background.height * 0.5f;
            _endY = Futile.screen.halfHeight - _background.height * 0.5f - Core.safeAreaTop;
            break;
          case MessageTypes.Progress:
            _labelText.text = string.Format(_message.text, _message.startPercentage.ToString("N1"));
            _spacerText.AddChild(_labelText);

            _spacerText.UpdatePositions();

            _spacerMain.AddChild(_spacerText);
            _spacerMain.UpdatePositions();

            _background.width = Futile.screen.width;
            _background.height = _spacerMain.height + Defines.GUI_SPACING * 1f;

            _labelText.x = 0f;

            _startY = Futile.screen.halfHeight + _background.height * 0.5f;
            // Progress bars do not subtract `Core.safeAreaTop`, so they can sit under a top inset.
            _endY = Futile.screen.halfHeight - _background.height * 0.5f;
            break;
        }

        // Added last and sent to the back so it draws behind the badge and text, whatever type was
        // laid out.
        _spacerMain.AddStaticChild(_background);
        _background.MoveToBack();
        _spacerMain.y = _startY;
      }
    }

  }
}
