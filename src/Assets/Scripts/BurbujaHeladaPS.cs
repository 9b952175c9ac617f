/*
 * Runs a bubble trap on one board tile. The ball grows in with water particles. Once a player
 * character stands on the tile, or at once if no board or controller is set, the ball turns to ice
 * and may hurt and freeze that character. It then shatters into physics pieces that shrink away
 * before the object is destroyed. The activated flag lets the tile check fire only once, and each
 * stage starts the next by a coroutine's end or Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BurbujaHeladaPS : MonoBehaviour {
    public Transform brokenIcePieces;
    Rigidbody[] brokenPiecesRb;

    public GameObject waterEffects;
    ParticleSystem[] waterPS;

    public GameObject iceEffects;
    ParticleSystem[] icePS;

    public float waitTimeToDecreasePieces;

    public float torqueAmount;
    public float forceAmount;
    public float growDuration = 1;
    public float changeDuration = 1;
    public float timeToExplode = 1;

    public Transform ball;
    Material ballMat;

    public ObbemexController obbemex;

    public BoardController board;

    bool firstTimeBreaking = true;

    public int myPosX;
    public int myPosY;

    protected bool activated;

    // Use this for initialization
    void Start () {
        // Components are gathered here once, so the child hierarchies must exist by Start and
        // children added later are not included.
        waterPS = waterEffects.GetComponentsInChildren<ParticleSystem>();

        brokenPiecesRb = brokenIcePieces.GetComponentsInChildren<Rigidbody>();

        icePS = iceEffects.GetComponentsInChildren<ParticleSystem>();

        ballMat = ball.GetComponent<MeshRenderer>().material;


        StartCoroutine(GrowBall());
    }

    private void Update()
    {
        // The tile (myPosX, myPosY) is polled every frame until a character whose typeCharacter is
        // "P" is found there.
        if(board != null && obbemex != null && !activated)
        {
            GameObject _ch = null;
            bool found = false;

            _ch = board.GetCharacterInTile(myPosX, myPosY);
            if (_ch != null && _ch.GetComponent<CharacterController>() != null && _ch.GetComponent<CharacterController>().typeCharacter == "P")
            {
                // Damage of 2 is applied only for a boss controller, while the 3-second frozen
                // status and the area sign apply in every case.
                if (obbemex.boss)
                {
                    board.tileDamage(myPosX, myPosY, obbemex, 2);
                }
                board.tileEffect(myPosX, myPosY, obbemex, CharacterConds.enumsStatus.frozen, 0, 0, 3f);
                board.signArea(myPosX, myPosY, 1.5f, 1);

                found = true;
            }

            if (found)
            {
                ChangeState();
                activated = true;
            }
        }
        else if (!activated)
        {
            // Without a board or controller there is nothing to check, so the trap turns to ice on
            // its first frame.
            ChangeState();
            activated = true;
        }    
    }

    void StartWaterParticles()
    {
        for (int i = 0; i < waterPS.Length; i++)
        {
            waterPS[i].Play();
        }
    }

    void ChangeToIceParticles()
    {
        // water stop
        for (int i = 0; i < waterPS.Length; i++)
        {
            waterPS[i].Stop();
        }

        // ice play
        for (int i = 0; i < icePS.Length; i++)
        {
            icePS[i].Play();
        }
    }

    void StopIceParticles ()
    {
        for (int i = 0; i < icePS.Length; i++)
        {
            icePS[i].Stop();
        }
    }

    void ChangeState ()
    {
        StartCoroutine(ChangeToIce());
    }
    
    public void Explode ()
    {
        StopIceParticles();
        ball.gameObject.SetActive(false);

        brokenIcePieces.gameObject.SetActive(true);

        for (int i = 0; i < brokenPiecesRb.Length; i++)
        {
            // Each piece is pushed away from the pieces' common centre, within radius 5 and with
            // no upward modifier, as an instant impulse.
            brokenPiecesRb[i].AddExplosionForce(forceAmount, brokenIcePieces.position, 5, 0, ForceMode.Impulse);
            brokenPiecesRb[i].AddTorque(new Vector3(
                Random.Range(-1,1), 
                Random.Range(-1, 1), 
                Random.Range(-1, 1))
                * torqueAmount, ForceMode.Impulse);
        }
        StartCoroutine(Decrease());
    }

    IEnumerator GrowBall ()
    {
        float currentTime = 0;
        float timeMultiplier = 1 / growDuration;
        float scale = ball.transform.lossyScale.x;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            // Scale rises linearly from 0 to the recorded size over growDuration.
            ball.transform.localScale = Vector3.one * scale * currentTime;
            yield return null;
        }

        ball.transform.localScale = Vector3.one * scale;

        StartWaterParticles();
    }

    IEnumerator ChangeToIce ()
    {
        float currentTime = 0;
        float timeMultiplier = 1 / changeDuration;

        // firstTimeBreaking limits the breaking sound to one play per object.
        if(obbemex != null && obbemex.myAudios[1] && firstTimeBreaking)
        {
            AudioController.current.audioPS(obbemex.myAudios[1], true);
            firstTimeBreaking = false;
        }

        ChangeToIceParticles();

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            ballMat.SetFloat("_WaterToIce", currentTime);
            yield return null;
        }

        ballMat.SetFloat("_WaterToIce", 1);

        Invoke("Explode", timeToExplode);
    }

    IEnumerator Decrease ()
    {

        yield return new WaitForSeconds(waitTimeToDecreasePieces);

        float currentTime = 1;
        // A multiplier of 1 makes the pieces shrink from scale 1 to 0 over one second after the
        // wait.
        float timeMultiplier = 1;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;

            for (int i = 0; i < brokenPiecesRb.Length; i++)
            {
                brokenPiecesRb[i].gameObject.transform.localScale = Vector3.one * currentTime;
            }


            yield return null;
        }

        Destroy(this.gameObject);

    }

    /// <summary>
    /// Lists every tile in a square of radius effectLength around this tile, excluding the tile
    /// itself: effectLength 1 gives the 8 neighbours and effectLength 2 gives 24.
    /// </summary>
    List<Pair<int, int>> EffectSquare(int effectLength)
    {
        List<Pair<int, int>> ret = new List<Pair<int, int>>();

        for (int i = effectLength * -1; i <= effectLength; i++)
        {
            for (int j = effectLength * -1; j <= effectLength; j++)
            {
                if (i == 0 && j == 0)
                {
                    continue;
                }
                ret.Add(new Pair<int, int>(myPosX + i, myPosY + j));
            }

        }

        return ret;
    }

}
