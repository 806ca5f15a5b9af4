/*
 * Spawns a first chest with a sound, then after five seconds re-enables this object's collider and
 * spawns a second chest. When something enters the trigger, it plays an open sound, removes the
 * second chest and runs DropChest_3. DropChest_3 shows a third chest and a UI prefab placed at
 * this object's screen position for five seconds. Update schedules removal of the second chest at
 * ten seconds and of this object at fifteen.
 */
using UnityEngine;
using System.Collections;

public class ChestDropCtrl : MonoBehaviour
{

    public GameObject chestPrefab_1;
    public GameObject chestPrefab_2;
    public GameObject chestPrefab_3;
    public GameObject chestPrefab_4;
    public GameObject[] uiPrefab;
    GameObject chest_2;
    MyCamera myCamera;
    Vector3 uiPosition;
    int index;

    void Awake()
    {
        myCamera = FindObjectOfType(typeof(MyCamera)) as MyCamera;
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(DropChest());
        // With int arguments Random.Range(0, 3) returns 0, 1 or 2, so only the first three
        // uiPrefab entries are ever used.
        index = Mathf.FloorToInt(Random.Range(0, 3));
    }

    IEnumerator DropChest()
    {
        SoundManager.Instance.PlayDropItemAppear(audio);

        GameObject chest_1 = Instantiate(chestPrefab_1) as GameObject;
        chest_1.transform.position = transform.position;
        // Keeps OnTriggerEnter from firing during the wait, before chest_2 exists for it to
        // destroy.
        transform.collider.enabled = false;
        yield return new WaitForSeconds(5.0f);
        transform.collider.enabled = true;
        chest_2 = Instantiate(chestPrefab_2) as GameObject;
        chest_2.transform.position = transform.position;

    }
    IEnumerator DropChest_3()
    {
        GameObject chest_3 = Instantiate(chestPrefab_3) as GameObject;
        chest_3.transform.position = transform.position;
        chest_3.transform.parent = gameObject.transform;
        uiPosition = myCamera.camera.WorldToScreenPoint(transform.position);
        // Maps the main-camera screen position into the UI camera's world space, then pushes it
        // 100 units along Z.
        Vector3 newPos = myCamera.uiCamera.ScreenToWorldPoint(uiPosition) + new Vector3(0, 0, 100);
        Debug.Log(newPos);
        GameObject ui = Instantiate(uiPrefab[index], newPos, Quaternion.identity) as GameObject;
        Destroy(ui, 5.0f);
        yield return new WaitForSeconds(5.0f);
        Destroy(chest_3);
        Destroy(ui);
    }

    void OnTriggerEnter(Collider other)
    {
        SoundManager.Instance.PlayDropItemOpen(audio);
        Destroy(chest_2);
        transform.collider.enabled = false;
        StartCoroutine(DropChest_3());
    }
    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so both delayed destructions are requested repeatedly from the first
        // Update on.
        Destroy(chest_2, 10f);
        Destroy(gameObject, 15f);
    }
}
