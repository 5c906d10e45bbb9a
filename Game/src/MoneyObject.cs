/*
 * Animates a coin that swings as it drops to a random floor height, then deactivates it ten
 * seconds after it lands. SetApear resets and activates the coin, and Update moves it and its
 * particle effect each frame until it reaches bottom_y.
 */
using UnityEngine;
using System.Collections;

public class MoneyObject : MonoBehaviour
{
    float rate;
    public float rate_var = 135.0f;
    public float dropspeed = 1.0f;
    float rootx;
    float rooty;
    float rootz;
    float bottom_y;
    float bottom_z;

    public ParticleSystem gold_effect;
    void Awake()
    {
        gold_effect.transform.parent = transform.parent;
    }
    public void SetApear(Vector3 _pos, float _rate, bool _isAuto)
    {
        // Cancels a pending RemoveAtFloor from an earlier drop, so a reused coin is not switched
        // off in mid-fall.
        StopAllCoroutines();
        if (_isAuto) _pos.z = 7.5f;
        else _pos.z = 4.5f;
        transform.position = _pos;
        rootx = _pos.x;
        rooty = _pos.y;
        rootz = _pos.z;
        rate_var = _rate;
        if (Random.value >= 0.5f) rate_var *= -1.0f;
        // A swing rate of 135 gives a fall speed of (3 - 1) / 2 = 1.
        dropspeed = (_rate / 45.0f - 1.0f) / 2.0f;
        rate = 0.0f;
        bottom_y = Random.Range(-5.0f, -8.5f);
        // Maps floor height linearly to depth: bottom_y -5 gives z 7.5, and -8.5 gives about 4.3.
        bottom_z = (bottom_y + 5.0f) * 0.91428566f + 7.5f;
        gameObject.SetActive(true);
    }
    void Update()
    {
        if (transform.position.y > bottom_y)
        {
            // The angle bounces between -90 and 90 degrees, and the fall step uses the absolute
            // cosine, so the coin sinks fastest mid-swing and slowest at either end.
            if (rate > 90.0f) { rate = 90.0f; rate_var = -rate_var; }
            else if (rate < -90.0f) { rate = -90.0f; rate_var = -rate_var; }
        
            rate += rate_var * Time.deltaTime;

            float cosval = Mathf.Cos(rate * Mathf.Deg2Rad);
            rooty -= Mathf.Abs(cosval) * dropspeed * Time.deltaTime * 2.0f;
            transform.position = new Vector3(rootx + Mathf.Sin(rate * Mathf.Deg2Rad), rooty - Mathf.Abs(cosval), rootz);
            transform.rotation = Quaternion.Euler(0, 0, rate / 3.0f);

            gold_effect.transform.position = transform.position;

            if (transform.position.y <= bottom_y)
            {
                transform.position = new Vector3(transform.position.x, bottom_y, bottom_z);
                gold_effect.loop = false;
                StartCoroutine("RemoveAtFloor");
            }
        }
    }
    IEnumerator RemoveAtFloor()
    {
        yield return new WaitForSeconds(10.0f);
        gameObject.SetActive(false);
    }
}
