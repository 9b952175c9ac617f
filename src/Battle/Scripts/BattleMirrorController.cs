/*
 * Runs one grid mirror of a light puzzle. While it is lit, either by the master controller or by
 * at least one other mirror whose ray ends on it, it walks the board tiles from its own tile in
 * its facing direction every frame. Along the way it blinds living player or enemy characters,
 * lights the next mirror or the pillar, and stops at obstacles or the board edge. The lit state
 * spreads along the chain through AddActivator and RemoveActivator, so a mirror that goes dark or
 * turns releases its target, and that target goes dark on its own next Update. Attacks and
 * interaction turn the mirror by 45 degrees, and the master controller can scramble all mirrors
 * and later raise them back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleMirrorController : CharacterController
{
    /// <summary>
    /// Board column and row of the mirror; Start copies them into the CharacterMoving position, and
    /// they are the origin of the traced ray.
    /// </summary>
    public int positionX;
    public int positionY;
    /// <summary>
    /// Recomputed every Update from the activator list and the main activator, so a value set from
    /// outside lasts only until the next frame.
    /// </summary>
    public bool activated;
    public float activationCD;
    public BattleMirror_VFX mirrorVFX;
    public BattleMirrorMasterController masterController;
    /// <summary>
    /// Set by the master on the last spawned mirror; only that mirror's ray hurts the boss instead
    /// of blinding it.
    /// </summary>
    public bool iAmTheLast;
    public BattleMirrorMasterController.MirrorAngle initialRotation;

    protected BattleMirrorMasterController.MirrorAngle currentRotation;
    /// <summary>
    /// Seconds left before the mirror may turn again: 0.5 after a player turn or a hit, and 60
    /// during a scramble until RestartMirror clears it.
    /// </summary>
    protected float rotationCD;
    /// <summary>
    /// Snapped pose saved by ResetRotation before the sinking spin, so RestartMirror can turn back
    /// to it.
    /// </summary>
    protected Quaternion myRotationBeforeReset;
    /// <summary>
    /// Mirror this ray last lit (with the pillar below for the pillar case), kept so it can be told
    /// to drop this mirror as an activator.
    /// </summary>
    protected BattleMirrorController myActivatedTarget; 
    protected LightPilarController myActivatedPilar;
    protected BattleMirrorMasterController mainActivator; //only the first mirror holds this to create the figure of mirrors

    protected GameObject lightRayInstance;

    protected bool positionSetInBoard = false;

    /// <summary>
    /// Mirrors whose rays currently end on this one; a non-empty list keeps this mirror lit.
    /// </summary>
    protected List<BattleMirrorController> mirrorsActivatingMe = new List<BattleMirrorController>();

    // Use this for initialization
    void Start()
    {
        currentRotation = initialRotation;
        moving = GetComponent<CharacterMoving>();

        moving.posX = positionX;
        moving.posY = positionY;

        // Claims the starting tile before the first Update, moving aside anything already on it.
        GetMyTileByForce();

        RotateSelf();
    }

    // Update is called once per frame
    void Update()
    {
        if (rotationCD > 0)
        {
            rotationCD -= Time.deltaTime;
        }
        // Lit if any mirror shines on it, or if it is the first mirror and holds the master.
        if (mirrorsActivatingMe.Count > 0 || mainActivator != null)
        {
            activated = true;
        }
        else
        {
            activated = false;
        }
        if (mirrorVFX != null)
        {
            mirrorVFX.IsRecievingLight = activated;
        }

        // Board registration is retried every frame until this object is the tile's recorded
        // occupant, for example when GetMyTileByForce found no free neighbour for the previous
        // occupant.
        if (!positionSetInBoard)
        {
            if (board.tiles[positionX, positionY].refGaOb != this.gameObject)
            {
                if (board.freeTile(positionX, positionY))
                {
                    MyData aux = new MyData()
                    {
                        content = idCharacter,
                        refGaOb = this.gameObject,
                        typeContent = "M"
                    };

                    positionSetInBoard = board.GetTile(positionX, positionY, aux);
                }
            }
            else
            {
                positionSetInBoard = true;
            }
        }

        if (activated)
        {
            // Tracing again every frame does no harm to the target, because AddActivator skips
            // duplicates.
            LightBeam();
        }
        else
        {
            if (lightRayInstance != null)
            {
                Destroy(lightRayInstance);
            }
            // Releasing the target empties its activator list unless other mirrors also light it,
            // so darkness moves down the chain one mirror per frame.
            if (myActivatedTarget != null)
            {
                myActivatedTarget.RemoveActivator(this);
                myActivatedTarget = null;
            }
            else if (myActivatedPilar != null)
            {
                myActivatedPilar.RemoveActivator(this);
                myActivatedPilar = null;
            }
        }
    }

    public void UseMachine(){
        // Interaction entry point; turns the mirror one step only when the cooldown has run out.
        if (rotationCD <= 0)
        {
            ChooseNewRotation();
            rotationCD = 0.5f;
        }
    }

    //this changes only this mirror's rotation
    void ChooseNewRotation()
    {
        // Steps through the eight angles in enum order and wraps a315 back to a0; for example a270
        // becomes a315, then a0.
        if (currentRotation == BattleMirrorMasterController.MirrorAngle.a315)
        {
            currentRotation = BattleMirrorMasterController.MirrorAngle.a0;
        }
        else
        {
            currentRotation += 1;
        }

        RotateSelf();
    }
    //this method performs the actual movement corresponding to the current rotation
    void RotateSelf()
    {
        // Each angle maps to a world Y rotation 90 degrees below its enum value: a90 gives 0, a180
        // gives 90, and a315 gives -135, which is the same as 225.
        float rotationY = 0;
        switch (currentRotation)
        {
            case BattleMirrorMasterController.MirrorAngle.a0:
                rotationY = -90;
                break;
            case BattleMirrorMasterController.MirrorAngle.a45:
                rotationY = -45;
                break;
            case BattleMirrorMasterController.MirrorAngle.a90:
                rotationY = 0;
                break;
            case BattleMirrorMasterController.MirrorAngle.a135:
                rotationY = 45;
                break;
            case BattleMirrorMasterController.MirrorAngle.a180:
                rotationY = 90;
                break;
            case BattleMirrorMasterController.MirrorAngle.a225:
                rotationY = 135;
                break;
            case BattleMirrorMasterController.MirrorAngle.a270:
                rotationY = 180;
                break;
            case BattleMirrorMasterController.MirrorAngle.a315:
                rotationY = -135;
                break;
            default:
                rotationY = 0;
                break;
        }
        // The turned ray no longer lands on the same object, so the lit target is released here;
        // the next Update traces the new path and lights whatever it reaches.
        if (myActivatedTarget != null)
        {
            myActivatedTarget.RemoveActivator(this);
            myActivatedTarget = null;
        }
        else if (myActivatedPilar != null)
        {
            myActivatedPilar.RemoveActivator(this);
            myActivatedPilar = null;
        }
        // Only Y is replaced; the X and Z tilt are kept.
        gameObject.transform.rotation = Quaternion.Euler(new Vector3(gameObject.transform.rotation.eulerAngles.x, rotationY, gameObject.transform.rotation.eulerAngles.z));
    }

    //the mirror is damageable -> attacks change the mirror rotation
    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        // The damage amount, attacker and hit prefab are ignored; any hit just turns the mirror,
        // sharing the 0.5 second cooldown with UseMachine.
        if (rotationCD <= 0)
        {
            ChooseNewRotation();
            rotationCD = 0.5f;
        }
    }

    //this traces the light ray -> affect characters, activate mirrors and the pilar, halt at obstacles
    void LightBeam()
    {
        // The ray takes one grid step per pass for each angle: a0 goes toward lower x, a90 toward
        // higher y, a180 toward higher x, a270 toward lower y, and the others go diagonally. From
        // (3,3) at a45 it checks (2,4), then (1,5).
        int directionX = 0;
        int directionY = 0;
        int currentX = positionX;
        int currentY = positionY;
        bool stop = false;

        switch (currentRotation)
        {
            case BattleMirrorMasterController.MirrorAngle.a0:
                directionX = -1;
                directionY = 0;
                break;
            case BattleMirrorMasterController.MirrorAngle.a45:
                directionX = -1;
                directionY = 1;
                break;
            case BattleMirrorMasterController.MirrorAngle.a90:
                directionX = 0;
                directionY = 1;
                break;
            case BattleMirrorMasterController.MirrorAngle.a135:
                directionX = 1;
                directionY = 1;
                break;
            case BattleMirrorMasterController.MirrorAngle.a180:
                directionX = 1;
                directionY = 0;
                break;
            case BattleMirrorMasterController.MirrorAngle.a225:
                directionX = 1;
                directionY = -1;
                break;
            case BattleMirrorMasterController.MirrorAngle.a270:
                directionX = 0;
                directionY = -1;
                break;
            case BattleMirrorMasterController.MirrorAngle.a315:
                directionX = -1;
                directionY = -1;
                break;
        }
        // The loop ends only on a mirror, the pillar, an obstacle tile or leaving the board, so
        // living characters are affected but do not block the ray.
        while (!stop)
        {
            currentX += directionX;
            currentY += directionY;

            if (board.ValidTile(currentX, currentY))
            {
                // Empty tiles let the ray pass without moving the VFX point.
                GameObject tileContent = board.GetCharacterInTile(currentX, currentY);
                if (tileContent != null)
                {
                    if (tileContent.GetComponent<CharacterController>() != null
                        && (tileContent.GetComponent<CharacterController>().typeCharacter == "P" || tileContent.GetComponent<CharacterController>().typeCharacter == "E") 
                        && (!tileContent.GetComponent<CharacterController>().moving.death))
                    { // if it's a character -> blind it if it's from the player's or enemy's team, but not if it's dead
                        // A boss hit counts only on the tile equal to the boss's recorded
                        // position; on any other tile it fills, the ray passes without blinding
                        // it.
                        if (iAmTheLast && tileContent.tag == "Sphrinx" && tileContent.GetComponent<CharacterController>().boss)
                        {
                            if (tileContent.GetComponent<CharacterController>().moving.posX == currentX && tileContent.GetComponent<CharacterController>().moving.posY == currentY)
                            {
                                // 999 raw damage and a 5 second stun are credited to the board's
                                // active ally; then the master scrambles every mirror, which also
                                // takes the light off this chain.
                                board.tileRawDamage(currentX, currentY, board.activeAllies[board.activeCharacter], 999, false);
                                board.tileEffect(currentX, currentY, board.activeAllies[board.activeCharacter], CharacterConds.enumsStatus.stunned, 0.0f, 0.0f, 5.0f);
                                masterController.RestartMirrors();
                            }
                        }
                        else
                        {
                            // Blind lasts 5 seconds, and because the ray is traced every frame
                            // while lit, it is applied again each frame the character stays in the
                            // beam.
                            tileContent.GetComponent<CharacterController>().conds.addAlteredState(CharacterConds.enumsStatus.blind, 0.0f, 0.0f, 5.0f, false);
                        }
                    }
                    else if (tileContent.GetComponent<BattleMirrorController>() != null)
                    {// if it's a mirror -> activate the next mirror
                        // Registers as an activator of the hit mirror and remembers it, so it can
                        // be released when this mirror turns or goes dark.
                        tileContent.GetComponent<BattleMirrorController>().AddActivator(this);
                        myActivatedTarget = tileContent.GetComponent<BattleMirrorController>();

                        stop = true;
                    }
                    else if (tileContent.GetComponent<LightPilarController>() != null)
                    {// if it's the Light Pilar -> activate that
                        tileContent.GetComponent<LightPilarController>().AddActivator(this);
                        myActivatedPilar = tileContent.GetComponent<LightPilarController>();
                        stop = true;
                    }
                    else if (board.tiles[currentX, currentY].typeContent == "O")
                    {// if it's an obstacle -> halts the ray
                        stop = true;
                    }

                    //segment for setting the VFX point
                    if (mirrorVFX != null)
                    {
                        // The hit point moves to every occupied tile passed, so the drawn beam
                        // ends at the last object reached before the loop stops.
                        mirrorVFX.SetHitPoint(tileContent.transform.position);
                    }
                }
            }
            else
            {
                // Off the board, the beam aims at the first tile past the edge at the ray's own
                // height, and its end is put 100 units from the ray origin along that heading.
                stop = true;

                //puts the line to the end of the board
                if (mirrorVFX != null)
                {
                    int forceMagnitude = 100;
                    Vector3 target = new Vector3(board.udW * currentX, mirrorVFX.lightRay.GetPosition(0).y, board.udH * currentY);
                    Vector3 heading = target - mirrorVFX.lightRay.transform.position;

                    Vector3 force = heading.normalized * forceMagnitude;

                    mirrorVFX.SetHitPoint(mirrorVFX.lightRay.transform.position+force);
                }
            }
        }
    }
    //registers the mirror that lights this one
    public void AddActivator(BattleMirrorController activator)
    {
        // LightBeam calls this every frame while lit, so duplicates are skipped to keep one entry
        // per lighting mirror.
        if (!mirrorsActivatingMe.Contains(activator))
        {
            mirrorsActivatingMe.Add(activator);
        }
    }
    //safeguard method for not removing mirrors that are not on the list
    public void RemoveActivator(BattleMirrorController activator)
    {
        // Called whenever a lighting mirror turns or goes dark; an activator not in the list is
        // ignored.
        if (mirrorsActivatingMe.Contains(activator))
        {
            mirrorsActivatingMe.Remove(activator);
        }
    }
    //key method for activating the option of creating the light source
    public void AddMainActivator(BattleMirrorMasterController activator)
    {
        // Only the first mirror receives this from the master; it keeps that mirror lit without
        // any other mirror shining on it.
        mainActivator = activator;
    }
    //key method for deactivating the option of creating the light source
    public void RemoveMainActivator()
    {
        // Used by the master during a scramble, so the whole chain goes dark.
        mainActivator = null;
    }
    private void OnDestroy()
    {
        Destroy(this.gameObject);
    }

    private void GetMyTileByForce()
    {
        // Acts only when another object holds the tile; the occupant's tile data is copied so it
        // can be written to a neighbouring tile.
        if (!board.freeTile(positionX, positionY) && board.tiles[positionX, positionY].refGaOb != gameObject)
        {
            MyData myContent = new MyData()
            {
                content = board.tiles[positionX, positionY].content,
                refGaOb = board.tiles[positionX, positionY].refGaOb,
                typeContent = board.tiles[positionX, positionY].typeContent
            };

            int tilePosX = 0;
            int tilePosY = 0;

            bool stop = false;

            // Neighbours are scanned one column at a time, x from -1 to 1 and then y from -1 to 1.
            // For a mirror at (4,4) the first tries are (3,3), (3,4), (3,5), (4,3). The mirror's
            // own tile is also visited, but it is occupied, so it is passed over.
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    tilePosX = positionX + x;
                    tilePosY = positionY + y;

                    if (board.freeTile(tilePosX, tilePosY))
                    {
                        if (board.GetTile(tilePosX, tilePosY, myContent))
                        {
                            // The displaced occupant must carry a CharacterController; its grid
                            // position and its world position both move to the new tile.
                            myContent.refGaOb.GetComponent<CharacterController>().moving.posX = tilePosX;
                            myContent.refGaOb.GetComponent<CharacterController>().moving.posY = tilePosY;
                            myContent.refGaOb.transform.position = new Vector3(board.udW * tilePosX, myContent.refGaOb.transform.position.y, board.udH * tilePosY);

                            MyData auxContent = new MyData()
                            {
                                content = idCharacter,
                                refGaOb = this.gameObject,
                                typeContent = "M"
                            };
                            board.tiles[positionX, positionY].content = string.Empty;
                            board.tiles[positionX, positionY].typeContent = string.Empty;
                            board.tiles[positionX, positionY].refGaOb = null;

                            positionSetInBoard = board.GetTile(positionX, positionY, auxContent);
                            stop = true;
                            break;
                        }
                    }
                }

                // If no neighbour is free, nothing changes and Update keeps retrying the claim.
                if (stop)
                {
                    break;
                }
            }
        }
        else if(board.freeTile(positionX, positionY))
        {
            // A free tile is claimed directly. If the tile already holds this mirror, neither
            // branch runs and Update marks the position as set.
            MyData aux = new MyData()
            {
                content = idCharacter,
                refGaOb = this.gameObject,
                typeContent = "M"
            };

            positionSetInBoard = board.GetTile(positionX, positionY, aux);
        }
    }

    public void ResetRotation(BattleMirrorMasterController.MirrorAngle newAngle)
    {
        currentRotation = newAngle;
        // 60 seconds blocks player turns and hits during the scramble; RestartMirror clears it.
        rotationCD = 60;
        // The mirror snaps to the new angle first, and that pose is saved before the animation
        // spins it 135 degrees further and sinks it 1 unit.
        RotateSelf();

        myRotationBeforeReset = this.gameObject.transform.rotation;

        Quaternion newRotation = Quaternion.Euler(new Vector3(this.gameObject.transform.rotation.eulerAngles.x, this.gameObject.transform.rotation.eulerAngles.y - 135f, this.gameObject.transform.rotation.eulerAngles.z));
        StartCoroutine(ActivationMovement(false, newRotation));
    }

    public void RestartMirror()
    {
        // Rises 1 unit and turns back to the pose saved by ResetRotation, which already matches
        // the new random angle.
        StartCoroutine(ActivationMovement(true, myRotationBeforeReset));
        rotationCD = 0.0f;
    }

    IEnumerator ActivationMovement(bool activated, Quaternion rotationDestination)
    {
        // Lerps from the current pose with a growing factor: timeMoving gains deltaTime each
        // frame, so at 60 frames per second it reaches 1 after about 60 frames. At that point Lerp
        // lands on the destination and the loop ends; rotation is not checked but reaches its
        // target at the same time.
        float timeMoving = 0.0f;
        float timeToReachTarget = 1.0f;

        float offset = 0;
        // The activated parameter only picks rising by 1 unit or sinking by 1 unit.
        if (activated)
        {
            offset = 1.0f;
        }
        else
        {
            offset = -1.0f;
        }

        Vector3 positionDestination = new Vector3( gameObject.transform.position.x, gameObject.transform.position.y + offset, gameObject.transform.position.z);

        while (gameObject.transform.position != positionDestination)
        {
            timeMoving += Time.deltaTime / timeToReachTarget;
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, positionDestination, timeMoving);
            gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, rotationDestination, timeMoving);
            yield return null;
        }
    }
}
