// Cuerpo de Galina mientras el Galiboor está fuera: si un enemigo lo alcanza, acaba el desdoblamiento y empieza el combate (prototipo 2D).
using UnityEngine;

public class GaliboorBattleLauncher : MonoBehaviour
{
    public GalinaWorldSkills skill;

    void OnCollisionEnter2D(Collision2D colider)
    {
        enemyBattleLauncher enemy = colider.gameObject.GetComponent<enemyBattleLauncher>();
        if (enemy != null && !enemy.battleLaunched)
        {
            skill.BoorSkillEnd();
            enemy.battleLaunched = true;
            enemy.LaunchBattle(0, false);
        }
    }
}
