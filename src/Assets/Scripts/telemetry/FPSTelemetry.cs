/*
 * Measures the average frame rate over the component's lifetime and reports it when the component
 * is destroyed. Start creates the telemetry command and sets the active scene and, when that scene
 * belongs to a mission, the mission id, name and current category. Update counts frames and time,
 * and OnDestroy computes the average and queues the command.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using aldetor.server;
using aldetor.server.command;

namespace aldetor.telemetry
{
    public class FPSTelemetry : MonoBehaviour
    {
        private float time;
        private int frames;
        private string sceneName;
        private string missionId;
        private string missionName;
        private string missionCategory;
        private string platform;
        private string deviceName;

        private FPSTelemetryCommand cmd;

        private void Start()
        {
            this.cmd = new FPSTelemetryCommand();

            Scene scene = SceneManager.GetActiveScene();

            this.cmd.SetScene(scene.name);

            MissionConfig conf = MissionManager.Instance.GetMissionConfig(scene);
            if(conf!=null)
            {
                this.missionId = conf.id;
                this.missionName = conf.Name;
                this.missionCategory = LevelManager.Instance.Category.ToString();
                this.cmd.SetMissionInfo(missionId, missionName, missionCategory);
            }

        }

        private void Update()
        {
            this.time += Time.deltaTime;
            this.frames++;
        }


        private void OnDestroy()
        {
            // Averaged over the whole lifetime: 1800 frames in 60 s gives 30; the total time is
            // sent too.
            this.cmd.SetFPS(this.frames / this.time, this.time);
            ServerQueue.Instance.QueueCommand(this.cmd);
        }
    }
}
