/*
 * A singleton container, added to a given stage, that copies `BallBlastGame.instance`'s position
 * every frame while it is on the stage. Anything added to it therefore moves with the game view.
 */
using UnityEngine;

namespace JalneRen
{
  public class SceneBackground : FContainer
  {
    private static SceneBackground _instance;

    public static SceneBackground instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new SceneBackground();
        }

        return _instance;
      }
    }

    public void Init(FStage stage)
    {
      // Adds the singleton rather than the receiver, so `Init` should be called through
      // `instance`.
      stage.AddChild(_instance);
    }

    public override void HandleAddedToStage()
    {
      base.HandleAddedToStage();
      ListenForUpdate(Update);
    }

    public override void HandleRemovedFromStage()
    {
      RemoveListenForUpdate();
      base.HandleRemovedFromStage();
    }

    public void Update()
    {
      x = BallBlastGame.instance.x;
      y = BallBlastGame.instance.y;
    }
  }
}
