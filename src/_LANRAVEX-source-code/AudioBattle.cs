/*
 * Keeps references to battle sound effects for each playable character and offers small helpers to
 * play, stop, fade and mute them. Awake makes the first instance the shared one in the static
 * baudio field and keeps it alive across scene loads, and any later copy destroys its own
 * GameObject. Character sounds are bound in two ways. LoadAudio walks the spawned character
 * instances and reads the AudioSource components from each one's child named after its tag plus
 * "Audio". ChargueAudio reads boolean flags on a LoadedCharacters record and finds objects with
 * those same names anywhere in the scene. Both ways assign fields by component index, so the order
 * of AudioSource components on each audio object decides which field gets which sound, while
 * Update hands mixer control to AudioController during the Battle state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioBattle : MonoBehaviour {

    /// <summary>
    /// Holds the surviving instance. The first Awake sets it, and every later Awake compares itself
    /// against it to decide whether to destroy itself.
    /// </summary>
    public static AudioBattle baudio;
    public static AudioBattle current;
    public static AudioBattle ab;
    public AudioMixerGroup generalMixer;
    public AudioMixerGroup battleMixer;
    public AudioMixerGroup worldMixer;

    /// <summary>
    /// Of these holders only effectsGaob is read here, in Awake, where its AudioSource components
    /// fill effectsAudio.
    /// </summary>
    public GameObject beraniGaob;
    public GameObject stalosGaob;
    public GameObject galinaGaob;
    public GameObject impactsGaob;
    public GameObject effectsGaob;
    public GameObject progurosGaob;
    public GameObject quivaluinGaob;
    public GameObject ardaliaGaob;
    public GameObject ivanquilGaob;
    public GameObject loruncGaob;

    /// <summary>
    /// ChargueAudio overwrites these arrays with the components found by GameObject.Find, and
    /// LoadAudio uses a local array and leaves them unchanged.
    /// </summary>
    public AudioSource[] beraniAudio;
    public AudioSource[] stalosAudio;
    public AudioSource[] galinaAudio;
    public AudioSource[] impactsAudio;
    public AudioSource[] effectsAudio;
    public AudioSource[] progurosAudio;
    public AudioSource[] quivaluinAudio;
    public AudioSource[] ardaliaAudio;
    public AudioSource[] ivanquilAudio;
    public AudioSource[] loruncAudio;

    //  Stalos AudioSource
    public AudioSource estoque_relampago;
    /// <summary>
    /// Stalos sources come from indices 0 to 29 of the StalosAudio object, and index order does not
    /// follow the field order here. For example, stalos_pickupTrap is index 0, orbe_estatico_exp is
    /// index 26 and stalos_Attack is index 29.
    /// </summary>
    public AudioSource estoque_relampago_rayo;
    public AudioSource orbe_estatico;
    public AudioSource orbe_estatico_loop;
    public AudioSource orbe_estatico_exp;
    public AudioSource estampida_electrica_in;
    public AudioSource estampida_electrica_out;
    public AudioSource alta_tension;
    public AudioSource alta_tension_estado;
    public AudioSource hoja_vendabal;
    public AudioSource choque_vacio1;
    public AudioSource choque_vacio2;
    public AudioSource choque_vacio3;
    public AudioSource choque_vacio4;
    public AudioSource defensive_stream_in;
    public AudioSource defensive_stream_loop;
    public AudioSource eye_of_the_hurricane;
    public AudioSource espinas_petreas;
    public AudioSource stalos_pickupTrap;
    public AudioSource stalos_throwTrap;
    public AudioSource stalos_ThrowBlade, stalos_Attack;
    public AudioSource espinas_petreas_estoque;
    public AudioSource espinas_petreas1;
    public AudioSource espinas_petreas2;
    public AudioSource espinas_petreas3;
    public AudioSource estela_quebradiza_golpe;
    public AudioSource estela_quebradiza_grieta;
    public AudioSource estela_quebradiza_rompe_suelo;
    public AudioSource imantación_colocar;
    public AudioSource imantacion_objeto;
    public AudioSource estrella_afilada_disparo;
    public AudioSource estrella_afilada_loop;
    public AudioClip[] stalos_garrazos;

    //  Proguros AudioSource
    public AudioSource punos_cargados;
    /// <summary>
    /// Proguros sources are bound from indices 0 to 12 in declaration order: punos_cargados is 0
    /// and grito is 12.
    /// </summary>
    public AudioSource dash;
    public AudioSource modo_berserk;
    public AudioSource combo2;
    public AudioSource combo3;
    public AudioSource bola_fuego;
    public AudioSource dash_fuego;
    public AudioSource onda_vital;
    public AudioSource escudo_fuego_inicio;
    public AudioSource escudo_fuego_loop;
    public AudioSource escudo_fuego_golpe;
    public AudioSource erupcion;
    public AudioSource grito;

    //  Quivaluin AudioSource
    public AudioSource quiv_septima_puerta;
    /// <summary>
    /// Quivaluin sources are bound from indices 0 to 10 in declaration order: quiv_septima_puerta
    /// is 0 and quiv_trono is 10.
    /// </summary>
    public AudioSource quiv_destino;
    public AudioSource quiv_jaula_genera;
    public AudioSource quiv_jaula_golpe;
    public AudioSource quiv_jaula_desaparece;
    public AudioSource quiv_expulsion;
    public AudioSource quiv_encadenamiento;
    public AudioSource quiv_sello_genera;
    public AudioSource quiv_sello_desaparece;
    public AudioSource quiv_combo;
    public AudioSource quiv_trono;

    //  Ardalia AudioSource
    public AudioSource ar_disparo_triple;
    /// <summary>
    /// Ardalia indices run 0 to 21 but not in field order. The two disparo shots are 0 and 1, the
    /// six plain arias are 2 to 7, the lluvia sources are 8 to 11, sello 12, ultima 13, the six M
    /// arias 14 to 19, ultimaM 20 and navajazo 21.
    /// </summary>
    public AudioSource ar_disparo_poderoso;
    public AudioSource ar_lluvia_flecha1;
    public AudioSource ar_lluvia_flecha2;
    public AudioSource ar_lluvia_flecha3;
    public AudioSource ar_lluvia_flecha_completas;
    public AudioSource ar_sello_morado;
    public AudioSource ar_ultima;
    public AudioSource ar_ultimaM;
    public AudioSource aria_sincronia;
    public AudioSource aria_dolor;
    public AudioSource aria_nana;
    public AudioSource aria_pacificacion;
    public AudioSource aria_seduccion;
    public AudioSource aria_angustia;
    public AudioSource aria_sincroniaM;
    public AudioSource aria_dolorM;
    public AudioSource aria_nanaM;
    public AudioSource aria_pacificacionM;
    public AudioSource aria_seduccionM;
    public AudioSource aria_angustiaM;
    public AudioSource ardalia_navajazo;

    //  Ivanquil AudioSource
    public AudioSource i_sentencia_hierro;
    /// <summary>
    /// Ivanquil sources are bound from indices 0 to 8 in declaration order.
    /// </summary>
    public AudioSource i_sangre_oscura;
    public AudioSource i_hipertiempo;
    public AudioSource i_aplastar;
    public AudioSource i_constriccion;
    public AudioSource i_barrido_doble;
    public AudioSource i_cadenas_disruptivas;
    public AudioSource i_genera_arbol;
    public AudioSource i_desaparece_arbol;

    //  Lorunc AudioSource
    public AudioSource lorunc_combo1;
    /// <summary>
    /// Lorunc sources are bound from indices 0 to 11 in declaration order: lorunc_combo1 is 0 and
    /// l_sombrafuegoLOOP is 11.
    /// </summary>
    public AudioSource lorunc_combo2;
    public AudioSource l_retirada_ofensiva1;
    public AudioSource l_retirada_ofensiva2;
    public AudioSource l_multiperforacion;
    public AudioSource l_sombra_traidora;
    public AudioSource l_sombra_traidora_risa;
    public AudioSource l_doble_guillotina;
    public AudioSource l_sorpresa;
    public AudioSource l_sombrafuegoON;
    public AudioSource l_sombrafuegoOFF;
    public AudioSource l_sombrafuegoLOOP;

    //  Berani AudioSource
    public AudioSource berani_combo1;
    /// <summary>
    /// Berani sources are bound from indices 0 to 18 in declaration order, with the three auras at
    /// 15, 16 and 17 and berani_aluvionL at 18.
    /// </summary>
    public AudioSource berani_combo2;
    public AudioSource berani_combo3;
    public AudioSource berani_doble_aguijon;
    public AudioSource embestida_veloz;
    public AudioSource rechazo;
    public AudioSource salto_equilibrado;
    public AudioSource caida_explosiva;
    public AudioSource berani_fractura;
    public AudioSource berani_trono_brillante;
    public AudioSource ojo_avizor_simbolo;
    public AudioSource ojo_avizor_pose;
    public AudioSource supervivencia;
    public AudioSource enroque;
    public AudioSource por_urion;
    public AudioSource berani_aura1, berani_aura2, berani_aura3;
    public AudioSource berani_aluvionL;

    //Galina AudioSource
    public AudioSource galina_conc;
    public AudioSource galina_at1, galina_at2, galina_at3, galina_at4;
    public AudioSource galina_cauterizacion;
    public AudioSource galina_fortuna, galina_semilla, galina_tdescanso, galina_cronopia;
    public AudioSource galina_infortunio, galina_distorsion, galina_tcondenado;
    public AudioSource galina_memoON, galina_memoOFF;
    public AudioSource galina_intercambio;
    public AudioSource galina_recreacionON, galina_recreacionOFF;

    public AudioSource galina_hit, galina_dead;
    
    /// <summary>
    /// Filled in Awake from the first two AudioSource components on effectsGaob, index 0 and index
    /// 1.
    /// </summary>
    public AudioSource catalyst_sfx;
    public AudioSource resurrectAlly_sfx;
    public AudioSource[] missImpactSFX;
    public AudioSource criticalImpactSFX;

    /// <summary>
    /// Only the first instance keeps itself as baudio. Another instance that loads later, for
    /// example with a new scene, destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (baudio == null)
        {
            baudio = this;
            // Keeps the instance alive across scene loads so sources bound in one scene stay
            // reachable through baudio in the next.
            DontDestroyOnLoad(gameObject);
        }
        else if (baudio != this)
        {
            // Destroy takes effect after the current frame, so Awake keeps running after this
            // call. The baudio == this check below stops the discarded copy from reading effect
            // sources.
            Destroy(gameObject);
        }

        // Effects
        if(baudio == this)
        {
            // effectsGaob must carry at least two AudioSource components. With fewer, the index
            // reads below throw IndexOutOfRangeException.
            effectsAudio = effectsGaob.GetComponents<AudioSource>();
            catalyst_sfx = effectsAudio[0];
            resurrectAlly_sfx = effectsAudio[1];

        }

    }

    // Use this for initialization
    void Start () {



    }

    /// <summary>
    /// Binds fields from live character instances by tag rather than by scene-wide name lookup. If
    /// two instances share a tag, the later one in the list wins: instances [Stalos A, Stalos B]
    /// leave every Stalos field pointing at B's sources.
    /// </summary>
    public void LoadAudio(BoardController.LoadedCharacters loadedCharacters)
    {
        // A null instance list skips binding entirely and leaves every field as it was.
        if (loadedCharacters.instances != null)
        {
            for (int i = 0; i < loadedCharacters.instances.Count; i++)
            {
                // Null entries are skipped, so a list with gaps still binds the characters that
                // are present.
                if (loadedCharacters.instances[i] != null)
                {
                    // The match is on the GameObject tag, so a character whose tag differs from
                    // these literals binds nothing.
                    switch (loadedCharacters.instances[i].tag)
                    {
                        case "Stalos":

                            // Transform.Find looks among the instance's children by name. A
                            // missing StalosAudio child makes this line throw a
                            // NullReferenceException. Fewer than 30 AudioSource components make
                            // the index reads throw IndexOutOfRangeException.
                            AudioSource[] AS = loadedCharacters.instances[i].transform.Find("StalosAudio").GetComponents<AudioSource>();

                            stalos_pickupTrap = AS[0];
                            stalos_throwTrap = AS[1];
                            estoque_relampago = AS[2];
                            estoque_relampago_rayo = AS[3];
                            orbe_estatico = AS[4];
                            orbe_estatico_loop = AS[5];
                            estampida_electrica_in = AS[6];
                            estampida_electrica_out = AS[7];
                            alta_tension = AS[8];
                            alta_tension_estado = AS[9];
                            hoja_vendabal = AS[10];
                            choque_vacio1 = AS[11];
                            choque_vacio2 = AS[12];
                            choque_vacio3 = AS[13];
                            choque_vacio4 = AS[14];
                            defensive_stream_in = AS[15];
                            defensive_stream_loop = AS[16];
                            eye_of_the_hurricane = AS[17];
                            espinas_petreas = AS[18];
                            estela_quebradiza_golpe = AS[19];
                            estela_quebradiza_grieta = AS[20];
                            estela_quebradiza_rompe_suelo = AS[21];
                            imantación_colocar = AS[22];
                            imantacion_objeto = AS[23];
                            estrella_afilada_disparo = AS[24];
                            estrella_afilada_loop = AS[25];
                            orbe_estatico_exp = AS[26];
                            espinas_petreas_estoque = AS[27];
                            stalos_ThrowBlade = AS[28];
                            stalos_Attack = AS[29];

                            break;

                        case "Galina":

                            // AS is declared in the Stalos section, but all sections of a switch
                            // share one scope, so later cases assign it without declaring it
                            // again. Galina needs at least nine components.
                            AS = loadedCharacters.instances[i].transform.Find("GalinaAudio").GetComponents<AudioSource>();
                            galina_conc = AS[0];
                            galina_at1 = AS[1];
                            galina_at2 = AS[2];
                            galina_memoON = AS[3];
                            galina_memoOFF = AS[4];
                            galina_recreacionON = AS[5];
                            galina_recreacionOFF = AS[6];
                            galina_at3 = AS[7];
                            galina_at4 = AS[8];

                            break;

                        // These tags, and Obbemex, BlackKnight, Valvathos and Sphrinx below, are
                        // matched but bind nothing, so their instances fall through with no field
                        // changes.
                        case "Melkonet":

                            break;

                        case "Gorien":

                            break;

                        case "Germaspora":

                            break;

                        case "Odritum":

                            break;

                        case "Laushani":

                            break;

                        case "Proguros":

                            // ProgurosAudio must carry at least 13 AudioSource components.
                            AS = loadedCharacters.instances[i].transform.Find("ProgurosAudio").GetComponents<AudioSource>();
                            punos_cargados = AS[0];
                            dash = AS[1];
                            modo_berserk = AS[2];
                            combo2 = AS[3];
                            combo3 = AS[4];
                            bola_fuego = AS[5];
                            dash_fuego = AS[6];
                            onda_vital = AS[7];
                            escudo_fuego_inicio = AS[8];
                            escudo_fuego_loop = AS[9];
                            escudo_fuego_golpe = AS[10];
                            erupcion = AS[11];
                            grito = AS[12];

                            break;

                        case "Obbemex":

                            break;

                        case "BlackKnight":

                            break;

                        case "Valvathos":

                            break;

                        case "Sphrinx":

                            break;

                        case "Quivaluin":

                            // QuivaluinAudio must carry at least 11 AudioSource components.
                            AS = loadedCharacters.instances[i].transform.Find("QuivaluinAudio").GetComponents<AudioSource>();
                            quiv_septima_puerta = AS[0];
                            quiv_destino = AS[1];
                            quiv_jaula_genera = AS[2];
                            quiv_jaula_golpe = AS[3];
                            quiv_jaula_desaparece = AS[4];
                            quiv_expulsion = AS[5];
                            quiv_encadenamiento = AS[6];
                            quiv_sello_genera = AS[7];
                            quiv_sello_desaparece = AS[8];
                            quiv_combo = AS[9];
                            quiv_trono = AS[10];

                            break;

                        case "Ardalia":

                            // ArdaliaAudio must carry at least 22 AudioSource components.
                            AS = loadedCharacters.instances[i].transform.Find("ArdaliaAudio").GetComponents<AudioSource>();
                            ar_disparo_triple = AS[0];
                            ar_disparo_poderoso = AS[1];
                            aria_sincronia = AS[2];
                            aria_dolor = AS[3];
                            aria_nana = AS[4];
                            aria_pacificacion = AS[5];
                            aria_seduccion = AS[6];
                            aria_angustia = AS[7];
                            ar_lluvia_flecha1 = AS[8];
                            ar_lluvia_flecha2 = AS[9];
                            ar_lluvia_flecha3 = AS[10];
                            ar_lluvia_flecha_completas = AS[11];
                            ar_sello_morado = AS[12];
                            ar_ultima = AS[13];
                            aria_sincroniaM = AS[14];
                            aria_dolorM = AS[15];
                            aria_nanaM = AS[16];
                            aria_pacificacionM = AS[17];
                            aria_seduccionM = AS[18];
                            aria_angustiaM = AS[19];
                            ar_ultimaM = AS[20];
                            ardalia_navajazo = AS[21];
                            break;

                        case "Ivanquil":

                            // IvanquilAudio must carry at least 9 AudioSource components.
                            AS = loadedCharacters.instances[i].transform.Find("IvanquilAudio").GetComponents<AudioSource>();
                            i_sentencia_hierro = AS[0];
                            i_sangre_oscura = AS[1];
                            i_hipertiempo = AS[2];
                            i_aplastar = AS[3];
                            i_constriccion = AS[4];
                            i_barrido_doble = AS[5];
                            i_cadenas_disruptivas = AS[6];
                            i_genera_arbol = AS[7];
                            i_desaparece_arbol = AS[8];

                            break;

                        case "Lorunc":

                            // LoruncAudio must carry at least 12 AudioSource components.
                            AS = loadedCharacters.instances[i].transform.Find("LoruncAudio").GetComponents<AudioSource>();
                            lorunc_combo1 = AS[0];
                            lorunc_combo2 = AS[1];
                            l_retirada_ofensiva1 = AS[2];
                            l_retirada_ofensiva2 = AS[3];
                            l_multiperforacion = AS[4];
                            l_sombra_traidora = AS[5];
                            l_sombra_traidora_risa = AS[6];
                            l_doble_guillotina = AS[7];
                            l_sorpresa = AS[8];
                            l_sombrafuegoON = AS[9];
                            l_sombrafuegoOFF = AS[10];
                            l_sombrafuegoLOOP = AS[11];

                            break;

                        case "Berani":

                            // BeraniAudio must carry at least 19 AudioSource components.
                            AS = loadedCharacters.instances[i].transform.Find("BeraniAudio").GetComponents<AudioSource>();
                            berani_combo1 = AS[0];
                            berani_combo2 = AS[1];
                            berani_combo3 = AS[2];
                            berani_doble_aguijon = AS[3];
                            embestida_veloz = AS[4];
                            rechazo = AS[5];
                            salto_equilibrado = AS[6];
                            caida_explosiva = AS[7];
                            berani_fractura = AS[8];
                            berani_trono_brillante = AS[9];
                            ojo_avizor_simbolo = AS[10];
                            ojo_avizor_pose = AS[11];
                            supervivencia = AS[12];
                            enroque = AS[13];
                            por_urion = AS[14];
                            berani_aura1 = AS[15];
                            berani_aura2 = AS[16];
                            berani_aura3 = AS[17];
                            berani_aluvionL = AS[18];

                            break;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Rebinds every character whose flag is true, not only the most recent one, using
    /// GameObject.Find on fixed object names. GameObject.Find returns only active objects. If the
    /// named object is missing or inactive, the GetComponents call throws a NullReferenceException.
    /// With several objects of the same name, which one is returned is not defined. Index layouts
    /// match LoadAudio, so the two paths bind the same field to the same index.
    /// </summary>
    public void ChargueAudio(BoardController.LoadedCharacters loadedCharacters)
    {

        if (loadedCharacters.stalos == true)
        {
            // The components are kept in stalosAudio as well as in the named fields, so the array
            // stays indexable after binding.
            stalosAudio = GameObject.Find("StalosAudio").GetComponents<AudioSource>();
            stalos_pickupTrap = stalosAudio[0];
            stalos_throwTrap = stalosAudio[1];
            estoque_relampago = stalosAudio[2];
            estoque_relampago_rayo = stalosAudio[3];
            orbe_estatico = stalosAudio[4];
            orbe_estatico_loop = stalosAudio[5];
            estampida_electrica_in = stalosAudio[6];
            estampida_electrica_out = stalosAudio[7];
            alta_tension = stalosAudio[8];
            alta_tension_estado = stalosAudio[9];
            hoja_vendabal = stalosAudio[10];
            choque_vacio1 = stalosAudio[11];
            choque_vacio2 = stalosAudio[12];
            choque_vacio3 = stalosAudio[13];
            choque_vacio4 = stalosAudio[14];
            defensive_stream_in = stalosAudio[15];
            defensive_stream_loop = stalosAudio[16];
            eye_of_the_hurricane = stalosAudio[17];
            espinas_petreas = stalosAudio[18];
            estela_quebradiza_golpe = stalosAudio[19];
            estela_quebradiza_grieta = stalosAudio[20];
            estela_quebradiza_rompe_suelo = stalosAudio[21];
            imantación_colocar = stalosAudio[22];
            imantacion_objeto = stalosAudio[23];
            estrella_afilada_disparo = stalosAudio[24];
            estrella_afilada_loop = stalosAudio[25];
            orbe_estatico_exp = stalosAudio[26];
            espinas_petreas_estoque = stalosAudio[27];
            stalos_ThrowBlade = stalosAudio[28];
            stalos_Attack = stalosAudio[29];

        }

        if (loadedCharacters.galina == true)
        {
            galinaAudio = GameObject.Find("GalinaAudio").GetComponents<AudioSource>();
            galina_conc = galinaAudio[0];
            galina_at1 = galinaAudio[1];
            galina_at2 = galinaAudio[2];
            galina_memoON = galinaAudio[3];
            galina_memoOFF = galinaAudio[4];
            galina_recreacionON = galinaAudio[5];
            galina_recreacionOFF = galinaAudio[6];
            galina_at3 = galinaAudio[7];
            galina_at4 = galinaAudio[8];
        }

        // These flags, and those for germaspora, melkonet, odritum, laushani, obbemex,
        // caballeronegro, valvathos and sphrinx, have empty branches, so setting them binds
        // nothing.
        if (loadedCharacters.gorien == true)
        {

        }

        if (loadedCharacters.germaspora == true)
        {

        }

        if (loadedCharacters.melkonet == true)
        {

        }

        if (loadedCharacters.odritum == true)
        {

        }

        if (loadedCharacters.laushani == true)
        {

        }

        if (loadedCharacters.proguros == true)
        {
            progurosAudio = GameObject.Find("ProgurosAudio").GetComponents<AudioSource>();
            punos_cargados = progurosAudio[0];
            dash = progurosAudio[1];
            modo_berserk = progurosAudio[2];
            combo2 = progurosAudio[3];
            combo3 = progurosAudio[4];
            bola_fuego = progurosAudio[5];
            dash_fuego = progurosAudio[6];
            onda_vital = progurosAudio[7];
            escudo_fuego_inicio = progurosAudio[8];
            escudo_fuego_loop = progurosAudio[9];
            escudo_fuego_golpe = progurosAudio[10];
            erupcion = progurosAudio[11];
            grito = progurosAudio[12];
        }

        if (loadedCharacters.obbemex == true)
        {

        }

        if (loadedCharacters.caballeronegro == true)
        {

        }

        if (loadedCharacters.valvathos == true)
        {

        }

        if (loadedCharacters.sphrinx == true)
        {

        }

        if (loadedCharacters.quivaluin == true)
        {
            quivaluinAudio = GameObject.Find("QuivaluinAudio").GetComponents<AudioSource>();
            quiv_septima_puerta = quivaluinAudio[0];
            quiv_destino = quivaluinAudio[1];
            quiv_jaula_genera = quivaluinAudio[2];
            quiv_jaula_golpe = quivaluinAudio[3];
            quiv_jaula_desaparece = quivaluinAudio[4];
            quiv_expulsion = quivaluinAudio[5];
            quiv_encadenamiento = quivaluinAudio[6];
            quiv_sello_genera = quivaluinAudio[7];
            quiv_sello_desaparece = quivaluinAudio[8];
            quiv_combo = quivaluinAudio[9];
            quiv_trono = quivaluinAudio[10];
        }

        if (loadedCharacters.ardalia == true)
        {
            ardaliaAudio = GameObject.Find("ArdaliaAudio").GetComponents<AudioSource>();
            ar_disparo_triple = ardaliaAudio[0];
            ar_disparo_poderoso = ardaliaAudio[1];
            aria_sincronia = ardaliaAudio[2];
            aria_dolor = ardaliaAudio[3];
            aria_nana = ardaliaAudio[4];
            aria_pacificacion = ardaliaAudio[5];
            aria_seduccion = ardaliaAudio[6];
            aria_angustia = ardaliaAudio[7];
            ar_lluvia_flecha1 = ardaliaAudio[8];
            ar_lluvia_flecha2 = ardaliaAudio[9];
            ar_lluvia_flecha3 = ardaliaAudio[10];
            ar_lluvia_flecha_completas = ardaliaAudio[11];
            ar_sello_morado = ardaliaAudio[12];
            ar_ultima = ardaliaAudio[13];
            aria_sincroniaM = ardaliaAudio[14];
            aria_dolorM = ardaliaAudio[15];
            aria_nanaM = ardaliaAudio[16];
            aria_pacificacionM = ardaliaAudio[17];
            aria_seduccionM = ardaliaAudio[18];
            aria_angustiaM = ardaliaAudio[19];
            ar_ultimaM = ardaliaAudio[20];
            ardalia_navajazo = ardaliaAudio[21];
        }

        if (loadedCharacters.ivanquil == true)
        {
            ivanquilAudio = GameObject.Find("IvanquilAudio").GetComponents<AudioSource>();
            i_sentencia_hierro = ivanquilAudio[0];
            i_sangre_oscura = ivanquilAudio[1];
            i_hipertiempo = ivanquilAudio[2];
            i_aplastar = ivanquilAudio[3];
            i_constriccion = ivanquilAudio[4];
            i_barrido_doble = ivanquilAudio[5];
            i_cadenas_disruptivas = ivanquilAudio[6];
            i_genera_arbol = ivanquilAudio[7];
            i_desaparece_arbol = ivanquilAudio[8];
        }

        if (loadedCharacters.lorunc == true)
        {
            loruncAudio = GameObject.Find("LoruncAudio").GetComponents<AudioSource>();
            lorunc_combo1 = loruncAudio[0];
            lorunc_combo2 = loruncAudio[1];
            l_retirada_ofensiva1 = loruncAudio[2];
            l_retirada_ofensiva2 = loruncAudio[3];
            l_multiperforacion = loruncAudio[4];
            l_sombra_traidora = loruncAudio[5];
            l_sombra_traidora_risa = loruncAudio[6];
            l_doble_guillotina = loruncAudio[7];
            l_sorpresa = loruncAudio[8];
            l_sombrafuegoON = loruncAudio[9];
            l_sombrafuegoOFF = loruncAudio[10];
            l_sombrafuegoLOOP = loruncAudio[11];
        }

        if (loadedCharacters.berani == true)
        {
            beraniAudio = GameObject.Find("BeraniAudio").GetComponents<AudioSource>();
            berani_combo1 = beraniAudio[0];
            berani_combo2 = beraniAudio[1];
            berani_combo3 = beraniAudio[2];
            berani_doble_aguijon = beraniAudio[3];
            embestida_veloz = beraniAudio[4];
            rechazo = beraniAudio[5];
            salto_equilibrado = beraniAudio[6];
            caida_explosiva = beraniAudio[7];
            berani_fractura = beraniAudio[8];
            berani_trono_brillante = beraniAudio[9];
            ojo_avizor_simbolo = beraniAudio[10];
            ojo_avizor_pose = beraniAudio[11];
            supervivencia = beraniAudio[12];
            enroque = beraniAudio[13];
            por_urion = beraniAudio[14];
            berani_aura1 = beraniAudio[15];
            berani_aura2 = beraniAudio[16];
            berani_aura3 = beraniAudio[17];
            berani_aluvionL = beraniAudio[18];
        }

    }

    /// <summary>
    /// Records the actor as loaded on the current board, then rebinds every flagged character.
    /// Example: calling with "Stalos" and then with "Ardalia" makes the second call look up both
    /// StalosAudio and ArdaliaAudio again.
    /// </summary>
    public void ChargueAudio(string actor,GameObject audioObject)
    {

        // An actor string matching no case sets no flag, but the rebind below still runs for flags
        // already set.
        switch (actor)
        {
            case "Stalos":
                BoardController.currentBoard.loadedCharacters.stalos = true;
                break;
            case "Galina":
                BoardController.currentBoard.loadedCharacters.galina = true;
                break;
            case "Berani":
                BoardController.currentBoard.loadedCharacters.berani = true;
                break;
            case "Gorien":
                BoardController.currentBoard.loadedCharacters.gorien = true;
                break;
            case "Germaspora":
                BoardController.currentBoard.loadedCharacters.germaspora = true;
                break;
            case "Odritum":
                BoardController.currentBoard.loadedCharacters.odritum = true;
                break;
            case "Melkonet":
                BoardController.currentBoard.loadedCharacters.melkonet = true;
                break;
            case "Laushani":
                BoardController.currentBoard.loadedCharacters.laushani = true;
                break;
            case "Proguros":
                BoardController.currentBoard.loadedCharacters.proguros = true;
                break;
            case "Obbemex":
                BoardController.currentBoard.loadedCharacters.obbemex = true;
                break;
            // The BlackKnight tag maps to the caballeronegro flag, the only case where the string
            // and the flag name differ.
            case "BlackKnight":
                BoardController.currentBoard.loadedCharacters.caballeronegro = true;
                break;
            case "Valvathos":
                BoardController.currentBoard.loadedCharacters.valvathos = true;
                break;
            case "Sphrinx":
                BoardController.currentBoard.loadedCharacters.sphrinx = true;
                break;
            case "Quivaluin":
                BoardController.currentBoard.loadedCharacters.quivaluin = true;
                break;
            case "Ardalia":
                BoardController.currentBoard.loadedCharacters.ardalia = true;
                break;
            case "Ivanquil":
                BoardController.currentBoard.loadedCharacters.ivanquil = true;
                break;
            case "Lorunc":
                BoardController.currentBoard.loadedCharacters.lorunc = true;
                break;
        }

        // BoardController.currentBoard must be set before this call, because its loadedCharacters
        // record is both written above and read here.
        ChargueAudio(BoardController.currentBoard.loadedCharacters);

    }

    // Update is called once per frame
    void Update ()
    {
        // This check runs every frame, so while the state is Battle both AudioController calls
        // repeat each frame. When the state changes, this method makes no opposite call.
        if (FSM.currentState.current == FSM.State.Battle)
        {
            AudioController.current.WorldMixerStop();
            AudioController.current.BattleMixerPlay();
        }
    }

    // Control Audio
    
    public void audioPS(AudioSource clip, bool PS) // Audio Play/Stop
    {
        // Play runs only when the source is not already playing, so repeated true calls do not
        // restart a sound. Unmuting first undoes the mute that a stop call sets.
        if (PS == true)
        {
            if (!clip.isPlaying)
            {
                clip.mute = false;
                clip.Play();
            }
        }
        else
        {
            // Stopping also mutes the source. A source that was not playing keeps its mute setting
            // unchanged.
            if (clip.isPlaying)
            {
                clip.mute = true;
                clip.Stop();
            }
        }

    }

    public void audioPSW(AudioSource clip)  // Only Play
    {
        // Unlike audioPS, this calls Play even on a playing source, which restarts it from the
        // beginning, and it always clears mute first.
        clip.mute = false;
        clip.Play();
    }

    public void audioFade(AudioSource clip, float fadeVol) // Bajar/Subir Audio
    {
        // Adds fadeVol to the current volume, so a negative value lowers it. AudioSource volume is
        // limited to 0 to 1: starting at 0.9, an added 0.2 gives 1.0. Ten calls of -0.1 from 1.0
        // bring it to about 0.
        clip.volume += fadeVol;
    }

    public void audioMute(AudioSource clip, bool mute) // Activa/Desactiva el Audio
    {
        // Muting does not stop playback, so a muted source keeps advancing and is heard from its
        // current position when unmuted.
        clip.mute = mute;
    }

    public void stopAllAudio()
    {
        // Reaches only AudioSources on this GameObject and its active descendants. Character
        // sources bound from objects that are not under it are left playing.
        AudioSource[] all = GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audio in all)
        {
            // Each source is muted as well as stopped, so a later audioPS or audioPSW call is
            // needed to clear mute before it is heard again.
            audio.mute = true;
            audio.Stop();
        }
    } // Stop all audios

}
