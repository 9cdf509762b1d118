/*
 * A self-removing particle effect. Start gathers the child particle systems, and each frame checks
 * whether all of them have stopped. Once they have, the object goes back through ResourceManager
 * under prefabPath, or is destroyed if no path is set.
 */
using UnityEngine;
using Zensano;
using JalneRen;

public class ParticleManager : PrefabNode
{
    public string prefabPath;

    private ParticleSystem[] particleSystems;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        // GetComponentsInChildren without arguments skips inactive children, so only systems
        // active at Start are watched.
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update()
	{
        // An empty array counts as all stopped, so an effect with no active particle systems is
        // removed on its first Update.
        bool isAllStop = true;
	    for (int i = 0; i < particleSystems.Length; ++i)
	    {
	        if (false == particleSystems[i].isStopped)
	        {
	            isAllStop = false;
	        }
	    }

        if (isAllStop)
        {
            if (string.IsNullOrEmpty(prefabPath))
            {
                Debug.LogError("ParticleManager.Update prefabPath is Empty!");
                Destroy(gameObject);
            }
            else
            {
                ResourceManager.RemoveResource(prefabPath, false, gameObject);
            }
        }
	}

    public void SetParticleActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
