/*
 * Spawns batches of cloth at random intervals inside a box collider that travels with the player.
 * Update moves the manager onto the player and counts the timer down. When the timer runs out, a
 * random count goes to SpawnClothInBox, which spreads candidate points across the box and places
 * one cloth per slot through SpawnCloth.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothSpawnManager : MonoBehaviour
{
    public float m_SpawnInterval = 5f;
    public float m_RandomInterval = 2f;
    public int m_ClothPerSpawn = 2;
    public int m_ClothSpawnRandomCountAdd = 1;

    public GameObject m_ClothPrefab;
    public Collider2D m_SpawnBox;

    public GameObject m_Player;
    public float m_SpawnTimer = 0f;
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
        if (m_Player != null)
        {
            transform.position = m_Player.transform.position;
        }
        IncrementSpawnTimer();
    }

    public void IncrementSpawnTimer()
    {
        if (m_SpawnTimer > 0f)
        {
            m_SpawnTimer -= Time.deltaTime;
        }
        else
        {
            // Random.Range with ints excludes its upper bound, so with defaults the count is 2
            // plus -1..1, giving 1 to 3.
            int spawnCount = m_ClothPerSpawn + Random.Range(-m_ClothSpawnRandomCountAdd, m_ClothSpawnRandomCountAdd + 1);
            SpawnClothInBox(spawnCount);
            // The next wait is the interval plus or minus up to m_RandomInterval, so 3 to 7
            // seconds with the defaults.
            m_SpawnTimer = m_SpawnInterval - Random.Range(-m_RandomInterval, m_RandomInterval);
        }
    }

    [ContextMenu("Spawn")]
    public void Spawn()
    {
        SpawnClothInBox(3);
    }

    public void SpawnClothInBox(int count)
    {
        int batchSize = 3;
        // Makes three evenly spaced candidate x positions per cloth, each at a random height
        // within the box: 2 cloths give 6 points, each a sixth of the box width apart, starting at
        // the box's left edge.
        int totalCount = count * batchSize;
        float width = m_SpawnBox.bounds.extents.x * 2f / totalCount;

        List<Vector3> spawnPoints = new List<Vector3>();
        Vector3 origin = m_SpawnBox.bounds.center - new Vector3(m_SpawnBox.bounds.extents.x, 0f, 0f);
        for (int i = 0; i < totalCount; i++)
        {
            spawnPoints.Add(new Vector3(width * i, Random.Range(-m_SpawnBox.bounds.extents.y, m_SpawnBox.bounds.extents.y), 0f));
        }

        for (int i = 0; i < count; i++)
        {
            // The int range picks the second or third point of batch i (indices 1–2, then 4–5, and
            // so on), so each cloth lands in its own share of the box width.
            Vector3 spawnOffset = spawnPoints[Random.Range(i * batchSize + 1, i * batchSize + batchSize)];
            SpawnCloth(origin + spawnOffset);
        }
    }

    public void SpawnCloth(Vector3 _pos)
    {
        GameObject newCloth = Instantiate(m_ClothPrefab);
        newCloth.transform.position = _pos;

        GrabbableCloth cs = newCloth.GetComponent<GrabbableCloth>();

        // A random start phase in the sway cycle keeps cloths spawned together from moving in
        // step.
        cs.m_TimePassed = Random.Range(0f, GrabbableCloth.m_MaxTime);
    }
}
