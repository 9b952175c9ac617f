/*
 * Stands in for a Lorunc shadow on the board. Once board and positionX/positionY are set, Update
 * registers the object in that tile with type "E" and takes lorunc's stats and moving. Hits deal
 * no damage: modifyHealth only records attacked and attacker, which LoruncController.aiHandle
 * polls. The aggro methods are empty, and OnDestroy clears the tile.
 */
using UnityEngine;

public class LoruncShadowController : CharacterController
{
    public bool set = false;
    public int positionX = -1;
    public int positionY = -1;
    public CharacterController lorunc;

    bool statsSet = false;

    public bool attacked = false;
    public CharacterController attacker;

    public AudioSource shadowAudio;
    public bool noShadowAudio = false;
    public float shadowAudioCooldown;

    void Start()
    {
        noShadowAudio = false;
        shadowAudio = GetComponent<AudioSource>();
        inmune = false;
    }

    void Update()
    {
        // Sync balls are reset every frame.
        syncBalls.GetComponent<SincroniaBalls>().ResetSync();

        if (board != null && !set && positionX != -1 && positionY != -1)
        {
            board.tiles[positionX, positionY].refGaOb = this.gameObject;
            board.tiles[positionX, positionY].typeContent = "E";
            board.tiles[positionX, positionY].content = "E";

            set = true;
        }

        if(!statsSet && lorunc != null)
        {
            this.stats = lorunc.stats;
            this.moving = lorunc.moving;

            statsSet = true;
        }

        // The shadow's sound plays once, after shadowAudioCooldown has counted down to zero.
        if(shadowAudioCooldown <= 0 && !noShadowAudio)
        {
            AudioController.current.audioPS(shadowAudio, true);
            noShadowAudio = true;
        }
        else
        {
            shadowAudioCooldown -= Time.deltaTime;
        }
    }

    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        this.attacked = true;
        this.attacker = attacker;
    }

    public override void ResetAggro()
    {
        
    }

    public override void GetAggroTarget()
    {
        
    }

    public override void AddAggro(int amount, CharacterController enemy)
    {

    }

    void OnDestroy()
    {
        if (board != null && positionX != -1 && positionY != -1)
        {
            board.tiles[positionX, positionY].refGaOb = null;
            board.tiles[positionX, positionY].typeContent = string.Empty;
            board.tiles[positionX, positionY].content = string.Empty;
        }

        Destroy(this.gameObject);
    }
}
