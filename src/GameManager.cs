using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
///  게임의 주요 변수들을 관리한다.
/// </summary>
[DefaultExecutionOrder(-1)] // Its Awake zeroes the objective count before the objectives' Awakes raise it.
public class GameManager : MonoBehaviour
{
    public static int GameMode = 0; //0은 홈 화면, 1 이상은 인게임
    public static int currentObjectiveCount;
    public static float mapBoundaryAbove, mapBoundaryBelow; //캐릭터가 맵 둘레 밖을 벗어나려 할 때 떨어질 층계 후보들
    public static bool stageClear;

    public GameObject ClearUI;

    Text objectiveCounter; //남은 목표 개수를 표시

    void Awake()
    {
        // The time scale is reset on every scene load, so a pause or slowdown left over from an
        // earlier scene does not carry into this one.
        Time.timeScale = 1.0f;
        // The objective count is static and outlives the scene, so it is zeroed here before any
        // objectives add themselves to it.
        currentObjectiveCount = 0;
        stageClear = false;
        mapBoundaryAbove = mapBoundaryBelow = 0; //범위 값을 0으로 리셋
        ClearUI.SetActive(false);

        //퍼블릭으로 관리하지 않고 이름으로 가져온다. 직접 드래그할 필요 없다.
        objectiveCounter = GameObject.Find("ObjectiveCounter").GetComponent<Text>();
    }

    void Start()
    {
        // This runs in Start rather than Awake, so the counter text reflects any objective counts
        // that were added during other objects' Awake calls.
        UpdateObjectiveCount();

        // The boundaries reach out from 0 to the lowest and the highest ground block of the stage.
        foreach (GameObject ground in GameObject.FindGameObjectsWithTag("GROUND"))
        {
            float y = ground.transform.position.y;
            if (y < mapBoundaryBelow) mapBoundaryBelow = y;
            if (y > mapBoundaryAbove) mapBoundaryAbove = y;
        }
    }

    /// <summary>
    ///  클리어 메세지를 0.7초 후에 표시하는 Coroutine 함수.
    /// </summary>
    public void ShowClearUI()
    {
        StartCoroutine(Delay());
    }

    private IEnumerator Delay()
    {
        // The clear screen appears 0.7 seconds after the call. WaitForSeconds uses scaled time, so
        // a time scale of 0 would hold the screen back.
        yield return new WaitForSeconds(0.7f);
        ClearUI.SetActive(true);
    }

    public void UpdateObjectiveCount()
    {
        //Object UI
        objectiveCounter.text = currentObjectiveCount + " Remaining";
    }

}
