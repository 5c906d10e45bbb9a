/*
 * Runs a two-finger mini event. SetObject shows one point target in the upper half and one in the
 * lower half. Update awards two roulette points when both targets are touched in the same frame.
 * OnEndFever hides everything ten seconds later, and IsOnObject reports whether the targets are
 * showing.
 */
using UnityEngine;

public class RulletPointManager : MonoBehaviour
{
    public GameObject[] PointObjRoot;

    public GameObject[] PlusTextRoot;

    public AudioSource AppearSound;

    public AudioSource DisappearSound;

    public GameObject WarningText;

    private void Update()
    {
        // The check runs only while the first target is visible and at least two fingers are down.
        // Hiding the targets on success stops the award from repeating.
        if (PointObjRoot[0].activeSelf && Input.touchCount >= 2)
        {
            bool hitPoint0 = false;
            bool hitPoint1 = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                RaycastHit hitInfo;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hitInfo))
                {
                    // Hits are compared against child 0 of each point root, so the collider has to
                    // sit on that child.
                    if (hitInfo.transform == PointObjRoot[0].transform.GetChild(0).transform)
                    {
                        hitPoint0 = true;
                    }

                    if (hitInfo.transform == PointObjRoot[1].transform.GetChild(0).transform)
                    {
                        hitPoint1 = true;
                    }
                }
            }

            if (hitPoint0 && hitPoint1)
            {
                // Each "+" text appears where its target was, and then the targets are hidden.
                PlusTextRoot[0].transform.localPosition = PointObjRoot[0].transform.localPosition;
                PlusTextRoot[0].SetActive(true);
                PointObjRoot[0].SetActive(false);
                PlusTextRoot[1].transform.localPosition = PointObjRoot[1].transform.localPosition;
                PlusTextRoot[1].SetActive(true);
                PointObjRoot[1].SetActive(false);
                DisappearSound.Play();
                // RulletPoint is stored as a numeric string, so the 2 points are added through
                // moneymanager.AddNumString.
                PlayInfoManager.RulletPoint = moneymanager.AddNumString(PlayInfoManager.RulletPoint, "2");
                WarningText.SetActive(false);
            }
        }
    }

    public void SetObject()
    {
        PlusTextRoot[0].SetActive(false);
        PlusTextRoot[1].SetActive(false);
        AppearSound.Play();
        // The first target gets x in [-2.5, 2.5] and y between 2 and 6 (upper half). The second
        // gets y between -2 and -6 (lower half).
        PointObjRoot[0].transform.localPosition = new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(2f, 6f), 0f);
        PointObjRoot[0].SetActive(true);
        PointObjRoot[1].transform.localPosition = new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(-2f, -6f), 0f);
        PointObjRoot[1].SetActive(true);
        WarningText.SetActive(true);
    }

    public void OnEndFever()
    {
        // The method is invoked by name, so renaming SetOffObject would silently stop the hide.
        // Each call queues another hide.
        Invoke("SetOffObject", 10f);
    }

    private void SetOffObject()
    {
        PointObjRoot[0].SetActive(false);
        PointObjRoot[1].SetActive(false);
        PlusTextRoot[0].SetActive(false);
        PlusTextRoot[1].SetActive(false);
        WarningText.SetActive(false);
    }

    public bool IsOnObject()
    {
        return PointObjRoot[0].activeSelf;
    }
}
