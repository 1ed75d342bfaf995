/*
 * Shows a world-space health bar on an animal only in AngryAnimal mode and deactivates itself
 * otherwise. Every update it turns the bar to face the camera's view direction and eases the fill
 * toward the current health fraction.
 */
using UnityEngine;
using UnityEngine.UI;

[TargetRefresh(refreshType = RefreshMask.Update)]
[Prefix("Бар здоровья", "Health bar. Вообще, только для AngryAnimal.", PrefixAttribute.PrefixType.Show)]
[RequiredAbility(typeof(Health))]
public class HealthBarAbility : PassiveAbility
{
    Canvas healthBarCanvas;
    Image barFill;

    Health health;

    public override void AbilityStart()
    {
        if(GameManager.Instance.IsAngryAnimal)
        {
            health = GetAbility<Health>();

            healthBarCanvas = Instantiate(GamePrefabs.Prefabs.canvasHealthBar, transform.position, transform.rotation, transform);
            healthBarCanvas.worldCamera = Camera.main;

            barFill = healthBarCanvas.transform.GetChild(0).GetChild(0).GetComponentInChildren<Image>();
        }
        else
        {
            AddDeactivator(this);
        }

        base.AbilityStart();
    }

    public override void Act()
    {
        healthBarCanvas.transform.LookAt(transform.position + healthBarCanvas.worldCamera.transform.rotation * Vector3.forward,
        healthBarCanvas.worldCamera.transform.rotation * Vector3.up);
        
        // The target is Value/maxValue, for example 30/100 gives 0.3. Mathf.Lerp clamps t =
        // refreshTime*4 to 1, so a value of 0.1 closes 40% of the gap per call, and 0.25 or more
        // jumps straight there.
        barFill.fillAmount = Mathf.Lerp(barFill.fillAmount, health.Value / health.maxValue,
                                                                refreshTime * 4);
    }
}
