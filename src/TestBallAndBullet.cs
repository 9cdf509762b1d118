using Zensano;
using JalneRen;
using UnityEngine;
using UnityEngine.UI;


public class TestBallAndBullet : MonoBehaviour
{
    public BulletObject bulletObject;

    void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Nothing to move until a bullet is assigned.
        if (null == bulletObject)
        {
            return;
        }

        // Only x and y are set, so the bullet tracks the current touch each frame.
        bulletObject.bullet.x = Core.touchPos.x;
        bulletObject.bullet.y = Core.touchPos.y;

    }
}
