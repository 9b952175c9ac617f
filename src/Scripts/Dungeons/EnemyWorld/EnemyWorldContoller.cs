/*
 * Drives a dungeon enemy outside battle. It tints its particle children by colour type, patrols
 * around the point where it started and, for type 4, chases the player when they are within 6
 * units. Update picks one behaviour per frame in priority order: chasing, then returning home,
 * then the patrol chosen by tipoMovimiento. It does nothing while
 * GameInfo.current.isMovementOverridden is set. Chasing sets vuelvePJ, so after the player leaves
 * range the enemy walks back to posicionInicial before patrolling again. A shared half-second
 * timer alternates the zigzag used by the wavy patrols.
 */
using UnityEngine;

public class EnemyWorldContoller : MonoBehaviour
{
    
    /// <summary>
    /// Selects the colour set in EnemyColor (1 blue, 2 purple, 3 yellow, 4 red); other values leave
    /// colours unchanged. Only type 4 makes Update look for the player.
    /// </summary>
    public int tipoEnemigo;
    /// <summary>
    /// Patrol mode for Update's switch: 1 is horizontal, 2 vertical, 3 and 4 the same with a
    /// zigzag, and 5 an empty circular mode. 0 or any other value means no patrol.
    /// </summary>
    public int tipoMovimiento;
    bool enMovimiento;

    //Parámetros Movimiento
    public Vector3 posicionInicial;
    /// <summary>
    /// Patrol direction: true heads toward +x or +y, false toward -x or -y.
    /// </summary>
    public bool sentido;
    public float velocEnemigo;
    /// <summary>
    /// Half-width of the horizontal patrol around posicionInicial.x; limiteY is the same for
    /// vertical movement.
    /// </summary>
    public float limiteX;
    public float limiteY;

    //Buscador
    GameObject victima;
    RaycastHit2D hit;
    public float distancia;
    Vector2 direccion;
    /// <summary>
    /// True while the enemy is chasing. Only buscarPJ updates it here, so enemies not of type 4
    /// keep whatever value the inspector set.
    /// </summary>
    public bool buscaPJ;
    /// <summary>
    /// Set on every chase frame and cleared on arrival home, so it marks a pending return to
    /// posicionInicial.
    /// </summary>
    public bool vuelvePJ;
    PCDungeonMovement PCRef;

    //Sinusoidal
    public bool sinusoidal = true;
    /// <summary>
    /// Countdown to the next sinusoidal flip; it is reset to 0.5 s each time it passes below zero.
    /// </summary>
    float enfriaSinusoidal = 0.5f;
    /// <summary>
    /// Toggled by each flipShadow call. The reversal checks keep it true while heading toward -x
    /// and false toward +x, and Start's random flip sets it up for an initial +x heading.
    /// </summary>
    bool facingRight = true;

    // Start is called before the first frame update
    void Start()
    {
        EnemyColor(tipoEnemigo);
        // Requires a Player-tagged object with PCDungeonMovement to exist when Start runs.
        PCRef = GameObject.FindWithTag("Player").GetComponent<PCDungeonMovement>();
 
        // About half of enemies begin heading toward +x and are flipped to face that way.
        if(Random.Range(0f, 1f) > 0.5f)
        {
            sentido = true;
            flipShadow();
        }
        // The start position becomes both the patrol centre and the place to return to after a
        // chase.
        posicionInicial = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        if(tipoMovimiento == 0)
        {
            //No se mueve
            velocEnemigo = 0;
        }
    }

    void Update()
    {
        // While another system overrides movement, all behaviour and the zigzag timer stop.
        if (!GameInfo.current.isMovementOverridden)
        { 
            if (tipoEnemigo == 4)
            {
                buscarPJ();
            }

            // Chasing wins over returning, and returning wins over patrolling, so patrol only
            // resumes once volverPJ reaches home.
            if (!buscaPJ)
            {
                if (vuelvePJ)
                {
                    // Returns at speed 8, faster than the chase speed of 5 used below.
                    volverPJ(8);
                }
                else
                {
                    switch (tipoMovimiento)
                    {
                        case 1:
                        movimiento_horizontal();
                        break;
                        case 2:
                        movimiento_vertical();
                        break;
                        case 3:
                        movimiento_sinusoidal_horizontal();
                        break;
                        case 4:
                        movimiento_sinusoidal_vertical();
                        break;
                        case 5:
                        movimiento_circular();
                        break;
                    }
                }
            }
            else
            {
                atacarPJ(5);
            }

            // The timer runs for every patrol mode, but only modes 3 and 4 read the flag it flips
            // here.
            if (enfriaSinusoidal >= 0)
            {
                enfriaSinusoidal -= Time.deltaTime;
            }
            else
            {
                enfriaSinusoidal = 0.5f;
                sinusoidal = !sinusoidal;
            }
        }
    }

    /// <summary>
    /// Moves along x at velocEnemigo units per second. On overshooting a bound it reverses, snaps
    /// onto the bound and flips if needed. For example, with posicionInicial.x at 10 and limiteX at
    /// 3, it goes right until x passes 13, is set to exactly 13, then heads left toward 7.
    /// </summary>
    public void movimiento_horizontal()
    {
        if (sentido)
        {
            // Movement only happens while the enemy is still on the near side of the bound it is
            // heading for.
            if (transform.position.x <= posicionInicial.x + limiteX)
            {
                transform.Translate(Vector3.right * Time.deltaTime * velocEnemigo);
                if (transform.position.x > (posicionInicial.x + limiteX))
                {
                    sentido = !sentido;                    
                    transform.position = new Vector3(posicionInicial.x + limiteX, transform.position.y, transform.position.z);
                    if(!facingRight)
                    {
                        flipShadow();
                    }
                }
            }
        }
        else if (!sentido)
        {
            if (transform.position.x >= posicionInicial.x - limiteX)
            {
                transform.Translate(Vector3.left * Time.deltaTime * velocEnemigo);
                if (transform.position.x< (posicionInicial.x - limiteX))
                {
                    sentido = !sentido;
                    transform.position = new Vector3(posicionInicial.x - limiteX, transform.position.y, transform.position.z);
                    if (facingRight)
                    {
                        flipShadow();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Vertical counterpart of movimiento_horizontal, bounded by posicionInicial.y ± limiteY, with
    /// no flipping.
    /// </summary>
    public void movimiento_vertical()
    {
        if (sentido)
        {
            if (transform.position.y <= posicionInicial.y + limiteY)
            {
                transform.Translate(Vector3.up * Time.deltaTime * velocEnemigo);
                if (transform.position.y > (posicionInicial.y + limiteY))
                {
                    sentido = !sentido;
                    transform.position = new Vector3(transform.position.x, posicionInicial.y + limiteY, transform.position.z);
                }
            }
        }
        else if (!sentido)
        {
            if (transform.position.y >= posicionInicial.y - limiteY)
            {
                transform.Translate(Vector3.down * Time.deltaTime * velocEnemigo);
                if (transform.position.y < (posicionInicial.y - limiteY))
                {
                    sentido = !sentido;
                    transform.position = new Vector3(transform.position.x, posicionInicial.y - limiteY, transform.position.z);
                }
            }
        }
    }

    public void movimiento_sinusoidal_horizontal()
    {
        movimiento_horizontal();
        // Adds a perpendicular zigzag on top of the horizontal patrol. It doesn't touch x, so the
        // patrol bounds still hold.
        sinusoidalH();
    }
    public void movimiento_sinusoidal_vertical()
    {
        movimiento_vertical();
        sinusoidalV();
    }

    /// <summary>
    /// Shifts y up or down by 0.03 per frame, as sinusoidal says, with no deltaTime scaling. At 60
    /// fps each half-second phase moves about 30 × 0.03 = 0.9 units, giving a triangle wave rather
    /// than a true sine.
    /// </summary>
    void sinusoidalH()
    {
        if (sinusoidal)
        {
            transform.position = transform.position + new Vector3(0.0f, 0.03f, 0.0f);
        }
        else
        {
            transform.position = transform.position - new Vector3(0.0f, 0.03f, 0.0f);
        }
    }
    /// <summary>
    /// Same as sinusoidalH but along x, for the vertical patrol.
    /// </summary>
    void sinusoidalV()
    {
        if (sinusoidal)
        {
            transform.position = transform.position + new Vector3(0.03f, 0.0f, 0.0f);
        }
        else
        {
            transform.position = transform.position - new Vector3(0.03f, 0.0f, 0.0f);
        }
    }

    public void movimiento_circular()
    {

    }

    /// <summary>
    /// Enters chase mode within 6 units of the player and leaves it beyond that. With no
    /// Player-tagged object, the flags stay as they were.
    /// </summary>
    public void buscarPJ()
    {
        if(GameObject.FindWithTag("Player"))
        {
            distancia = Vector3.Distance(transform.position, GameObject.FindWithTag("Player").transform.position);
            if(distancia <= 6)
            {
                buscaPJ = true;
                enMovimiento = true;
            }
            else
            {
                buscaPJ = false;
                enMovimiento = false;
            }
        }
    }
    
    /// <summary>
    /// Moves straight toward the player at velocidad units per second, including along z, and sets
    /// vuelvePJ so the enemy later returns home. The player is looked up by tag on every call.
    /// </summary>
    public void atacarPJ(float velocidad)
    {
        enMovimiento = true;
        vuelvePJ = true;

        victima = GameObject.FindWithTag("Player");
        transform.position = Vector3.MoveTowards(transform.position, victima.transform.position, velocidad*Time.deltaTime);

        // Flips only when the player is on the side opposite the current facing, so the flag
        // follows the chase direction.
        if(victima.transform.position.x < transform.position.x && !facingRight)
        {
            flipShadow();
        }
        else if(victima.transform.position.x > transform.position.x && facingRight)
        {
            flipShadow();
        }
    }

    /// <summary>
    /// Moves toward posicionInicial at velocidad units per second. MoveTowards lands exactly on it,
    /// and the next call then clears vuelvePJ, so Update falls back to the patrol with its previous
    /// sentido.
    /// </summary>
    public void volverPJ(float velocidad)
    {
        enMovimiento = true;
        if (posicionInicial != transform.position)
        {
            transform.position = Vector3.MoveTowards(transform.position, posicionInicial, velocidad * Time.deltaTime);
            if (posicionInicial.x < transform.position.x && !facingRight)
            {
                flipShadow();
            }
            else if (posicionInicial.x > transform.position.x && facingRight)
            {
                flipShadow();
            }
        }
        else
        {
            vuelvePJ = false;
        }
    }

    /// <summary>
    /// Mirrors the whole object, children included, by negating its local x scale.
    /// </summary>
    public void flipShadow()
    {
        // switch the way the player is labelled as facing
        facingRight = !facingRight;

        // cache the scale and multiply the x by -1
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;

        // apply the new transform
        transform.localScale = theScale;
    }

    /// <summary>
    /// Colours child particle systems by their index in GetComponentsInChildren, which follows
    /// hierarchy order, so reordering children changes which system gets which colour.
    /// </summary>
    public void EnemyColor(int TipoEnemigo)
    {
        //Mi color: 0 0 1 1

        switch(TipoEnemigo)
        {
            //Azul
            case 1:
                ParticleSystem[] sistemas = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < sistemas.Length; i++)
                {
                    // MainModule is a struct, but its setters write through to the particle
                    // system, so assigning through the local copy takes effect.
                    ParticleSystem.MainModule ñ = sistemas[i].main;
                    switch(i)
                    {
                        //Trail
                        case 0:
                            ñ.startColor = new Color(0, 0, 1, 0.5f);
                            break;
                        //Main particles
                        case 1:
                            ñ.startColor = new Color(0, 0, 1, 1);
                            break;
                        //White noise
                        case 2:
                            ñ.startColor = new Color(1, 1, 1, 1);
                            break;
                        //Nodes
                        case 3:
                            ñ.startColor = ñ.startColor;
                            break;
                        //Smaller node
                        case 4:
                            ñ.startColor = new Color(0, 0, 1, 0.5f);
                            break;
                        //Nose light ball
                        case 5:
                            ñ.startColor = new Color(0, 0, 0.65f, 0.4f);
                            break;
                        // Systems past index 5 get the full-strength colour of the set.
                        default:
                            ñ.startColor = new Color(0, 0, 1, 1);
                            break;
                    }   
                }
                break;
            //Morado
            case 2:
                sistemas = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < sistemas.Length; i++)
                {
                    ParticleSystem.MainModule ñ = sistemas[i].main;
                    switch (i)
                    {
                        //Trail
                        case 0:
                            ñ.startColor = new Color(1, 0, 1, 0.5f);
                            break;
                        //Main particles
                        case 1:
                            ñ.startColor = new Color(1, 0, 1, 1);
                            break;
                        //Difuse light
                        case 2:
                            ñ.startColor = new Color(1, 0, 1, 1);
                            break;
                        //Dark mass
                        case 3:
                            ñ.startColor = ñ.startColor;
                            break;
                        //Smaller node
                        case 4:
                            ñ.startColor = new Color(1, 0, 1, 0.5f);
                            break;
                        //Nose light ball
                        case 5:
                            ñ.startColor = new Color(1, 0, 1, 0.4f);
                            break;
                        default:
                            ñ.startColor = new Color(1, 0, 1, 1);
                            break;
                    }
                }
                break;
            //Amarillo
            case 3:
                sistemas = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < sistemas.Length; i++)
                {
                    ParticleSystem.MainModule ñ = sistemas[i].main;
                    switch (i)
                    {
                        //Trail
                        case 0:
                            ñ.startColor = new Color(1, 1, 0, 0.5f);
                            break;
                        //Main particles
                        case 1:
                            ñ.startColor = new Color(1, 1, 0, 1);
                            break;
                        //Difussion light
                        case 2:
                            ñ.startColor = new Color(1, 1, 0, 1);
                            break;
                        //Dark mass
                        case 3:
                            ñ.startColor = ñ.startColor;
                            break;
                        //Smaller node
                        case 4:
                            ñ.startColor = new Color(1, 1, 0, 0.5f);
                            break;
                        //Nose light ball
                        case 5:
                            ñ.startColor = new Color(1, 1, 0, 0.4f);
                            break;
                        default:
                            ñ.startColor = new Color(1, 1, 0, 1);
                            break;
                    }
                }
                break;
            //Rojo
            case 4:
                sistemas = GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < sistemas.Length; i++)
                {
                    ParticleSystem.MainModule ñ = sistemas[i].main;
                    switch (i)
                    {
                        //Trail
                        case 0:
                            ñ.startColor = new Color(1, 0, 0, 0.5f);
                            break;
                        //Main particles
                        case 1:
                            ñ.startColor = new Color(1, 0, 0, 1);
                            break;
                        //Difuse light
                        case 2:
                            ñ.startColor = new Color(1, 0, 0, 1);
                            break;
                        //Dark mass
                        case 3:
                            ñ.startColor = ñ.startColor;
                            break;
                        //Smaller node
                        case 4:
                            ñ.startColor = new Color(1, 0, 0, 0.5f);
                            break;
                        //Nose light ball
                        case 5:
                            ñ.startColor = new Color(1, 0, 0, 0.4f);
                            break;
                        default:
                            ñ.startColor = new Color(1, 0, 0, 1);
                            break;
                    }
                }
                break;
            default:
                break;
        }
    }
}
