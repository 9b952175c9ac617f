/*
 * Animates one pooled UI image particle. UI_ParticleSystem takes a particle from its pool and
 * calls InitializeParticle, which copies the per-particle settings, assigns the sprite and
 * material, activates the object and restarts the Lifetime coroutine. Each frame, Lifetime
 * advances a normalized age from 0 to 1 and drives size, position, rotation and color from it.
 * When the age reaches 1 it hands the particle back through SaveParticle, which deactivates it.
 * Calling InitializeParticle on a live particle first stops its running coroutine, so the particle
 * simply restarts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_Particle : MonoBehaviour {

    public UI_ParticleSystem system;

    public RectTransform rectTr;
    public Image img;

    float currentLife;

    public float life;
    public Vector3 velocity;
    public float rotationSpeed;
    public AnimationCurve sizeCurve;
    public float sizeMult;
    public float speed;
    public float gravity;
    public Gradient colorOverLifetime;
    public Color startColor;
    public Sprite sprite;
    public Material mat;

    bool isOnAir;

    float currentTime;

    float currentGravityMod;

    private void OnEnable() {
    }

    // Nos permite inicializar las particulas desde otro script aun si la particula esta desactivada.
    public void InitializeParticle(float life, Vector3 vel, float speed, float rotationSpeed, AnimationCurve sizeCurve, float sizeMult, float gravity, Gradient colorGradient, Color startColor, Sprite spr, Material mat, Vector3 pos, Quaternion Rot) {

        rectTr.localPosition = pos;
        rectTr.localRotation = Rot;

        this.life = life;
        this.velocity = vel;
        this.speed = speed;
        this.rotationSpeed = rotationSpeed;
        this.sizeCurve = sizeCurve;
        this.sizeMult = sizeMult;
        this.gravity = gravity;
        this.colorOverLifetime = colorGradient;
        this.startColor = startColor;
        this.sprite = spr;
        this.mat = mat;

        currentLife = 0;

        currentGravityMod = 0;

        img.sprite = this.sprite;
        img.material = this.mat;

        if (!this.gameObject.activeSelf) {
            this.gameObject.SetActive(true);
        }

        // Stopping first means a re-initialized active particle restarts with one Lifetime loop,
        // not two loops moving it at once.
        StopAllCoroutines();
        StartCoroutine(Lifetime(life));
    }

    // Actualizar la posicion de la particula.
    public void SetPosition(float t) {

        // The pull builds up every frame like a falling speed: gravity 1 with 0.02 second frames
        // adds 0.196 per frame, and the following lines scale it by deltaTime again into this
        // frame's drop.
        currentGravityMod += gravity * 9.8f * Time.deltaTime; // Le agregamos gravedad a la particula.

        // The noise offset is added whole each frame rather than scaled by deltaTime.
        Vector3 pos = velocity * Time.deltaTime * speed + system.GetNoiseValue(this.transform, t);
        Vector3 grav = Vector3.up * currentGravityMod * Time.deltaTime;

        // Velocity and noise move the particle in its local space, while gravity is subtracted
        // from its world position, so the pull stays straight down whatever the parent's rotation.
        this.transform.localPosition += pos;
        this.transform.position -= grav;
    }

    // Actualizar la escala de la particula.
    public void SetSize(float amount) {
        // The curve is read at the normalized age: a curve value of 0.5 with sizeMult 2 gives a
        // uniform scale of 1.
        this.rectTr.localScale = Vector3.one * sizeCurve.Evaluate(amount) * sizeMult;
    }

    // Actualizar la rotacion de la particula.
    public void SetRotation() {
        this.rectTr.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
    }

    // Actualizar el color de la particula.
    public void SetColor(float amount) {
        // The gradient color is multiplied channel by channel with the start color, so a white
        // gradient keeps the start color unchanged.
        this.img.color = colorOverLifetime.Evaluate(amount) * startColor;
    }

    IEnumerator Lifetime(float duration) {
        currentTime = 0f; // Tiempo actual de la particula.
        // Turns seconds into a 0 to 1 age: duration 2 with 0.5 second frames adds 0.25 per frame,
        // finishing after four frames.
        float timeMultiplier = 1 / duration;

        isOnAir = true;

        while (currentTime < 1f) {

            currentTime += Time.deltaTime * timeMultiplier;

            // Clamping makes the last frame evaluate the curves exactly at their end.
            if (currentTime > 1.0f) {
                currentTime = 1f;
            }

            SetSize(currentTime);
            SetPosition(currentLife);
            SetRotation();
            SetColor(currentTime);

            yield return null;
        }

        isOnAir = false;

        system.SaveParticle(this); // Guardamos la particula para que se pueda usar en otro momento. 
    }
}
