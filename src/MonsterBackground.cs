/*
 * Scatters Total eye instances, each a random pick from PrefabEyes. X is spread over -10 to 10, y
 * is lifted up to 2.5, and higher eyes sit farther back in z.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterBackground : MonoBehaviour
{
	public
	List<GameObject> PrefabEyes = new List<GameObject>();
	public
	int Total = 25;

	// Use this for initialization
	void Start ()
	{
	}

	void InitMonsterEyes()
	{
		int numEyes = PrefabEyes.Count;
		// An empty list returns before Random.Range( 0, 0 ) could produce an index into nothing.
		if( numEyes == 0 )
		{
			return;
		}

		float monsterZ = transform.position.z;
		for( int i=0; i<Total; i++ )
		{
			int idx = Random.Range( 0, numEyes );
			GameObject prefab = PrefabEyes[ idx ];

			const float distFromCenter = 10f;
			float x = Random.Range( -distFromCenter, distFromCenter );

			float dist = Random.Range( 0f, 0.25f * distFromCenter );
			// Height maps to extra depth: a dist of 1.25 gives percDist 0.5 and depthOffset 1, so
			// z is the monster's z plus 1.
			float percDist = dist / ( 0.25f * distFromCenter );
			float depthOffset = percDist * 2f;

			Vector3 loc = new Vector3( x, dist, monsterZ + depthOffset );
			Instantiate( prefab, loc, Quaternion.identity );
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
