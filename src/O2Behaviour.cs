/*
 * Models an oxygen generator as a state from 0 (WORKING) to 2 (BROKEN) plus a percentage that
 * coroutine chains change every quarter second. Damage and Repair step the state by one: reaching
 * 2 starts a leak and reaching 0 starts regeneration. Each chain queues its next tick only while
 * its state holds. Each tick writes the level to the owning ship's ShipStats and, when isEnemy is
 * false, to the on-screen texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Oculus.Platform;
using Oculus.Platform.Models;

public class O2Behaviour : MonoBehaviour
{
    public bool isEnemy;
    public float currentO2 = 100f;
    public float stateOfGenerator;
    public Text percentage;
    public Text state;
    public AudioSource airHiss;
    bool isRegenRunning;
    bool isLeakRunning;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void newState(int state)
    {
        // The state moves only one step per call: from 0, newState(2) gives 1, so reaching the
        // target takes a second call.
        if (state<stateOfGenerator)
        {
            Repair();
        }else if(state>stateOfGenerator){
            Damage();
        }
    }
    /// <summary>
    /// The running flags stop a second coroutine chain from doubling the regen or leak rate.
    /// </summary>
    public void BeginO2Regen()
    {
        if (!isRegenRunning)
        {
            StartCoroutine(RegenO2());
        }
    }
    public void BeginO2Leaking()
    {
        if (airHiss != null){
            airHiss.Play();
        }
        if (!isLeakRunning)
        {
            StartCoroutine(LeakingO2());
        }
    }
    public void Damage()
    {
        // State is capped at 2.
        if (stateOfGenerator<2){
            stateOfGenerator+=1;
        }
        // At the cap, each further Damage replays the hiss, but the running flag keeps a single
        // leak chain.
        if (stateOfGenerator==2)
        {
            BeginO2Leaking();
        }
        if (!isEnemy)
        {
            ShowStateOnUI();
        }
    }
    public void Repair()
    {
        if (stateOfGenerator>0){
            if (airHiss != null){
                airHiss.Stop();
            }
            stateOfGenerator-=1;
        }
        if (stateOfGenerator==0)
        {
            BeginO2Regen();
        }
        if (!isEnemy)
        {
            ShowStateOnUI();
        }
    }
    public void ShowStateOnUI()
    {
        if (stateOfGenerator==0){
            state.text="WORKING";
        }else if (stateOfGenerator==1){
            state.text="DAMAGED";
        }else if (stateOfGenerator==2){
            state.text="BROKEN";
        }
    }
    IEnumerator RegenO2()
    {
        isRegenRunning = true;
        yield return new WaitForSeconds(0.25f);
        isRegenRunning = false;
        // Gains 0.05 per 0.25 s tick, so an empty tank refills in about 500 s; at 99.99 one tick
        // gives 100.04 and the next clamps it to 100. Losing energy or gaining damage ends the
        // chain until BeginO2Regen is called again.
        if (currentO2<100f && stateOfGenerator==0 && GetComponent<Energy>().energy==1){
            currentO2+=0.05f;
            StartCoroutine(RegenO2());
        }else if (stateOfGenerator==0 && GetComponent<Energy>().energy==1)
        {
            currentO2=100f;
        }
        if (!isEnemy)
        {
            percentage.text=currentO2.ToString()+"%";
        }
        GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().o2 = currentO2;
        if (!isEnemy){
        GameObject.Find("O2STATS").GetComponent<Text>().text="O2 : "+currentO2+"%";
        }
    }
    IEnumerator LeakingO2()
    {
        isLeakRunning = true;
        yield return new WaitForSeconds(0.25f);
        isLeakRunning = false;
        if (currentO2>0f && stateOfGenerator==2){
            // Loses 0.3 per tick, or 1.2 per second, so a full tank empties in about 84 s and is
            // then clamped to 0 while still broken.
            currentO2-=0.3f;
            StartCoroutine(LeakingO2());
        }else if(stateOfGenerator==2){
            currentO2=0f;
        }
        if (!isEnemy)
        {
            percentage.text=currentO2.ToString()+"%";
        }
        GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().o2 = currentO2;
        if (!isEnemy){
        GameObject.Find("O2STATS").GetComponent<Text>().text="O2 : "+currentO2+"%";
        }
        // ShipStats.isSuffocating guards the call, so StartSuffocating runs only while that flag
        // is false and the level is under 10.
        if (!GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().isSuffocating){
            if (currentO2<10f){
                GetComponent<EnemySystems>().thisShip.GetComponent<ShipStats>().StartSuffocating();
            }
        }
    }
    
}
