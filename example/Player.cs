// The player: does the engine's part. It builds the scene that the editor would hold and turns each
// line of standard input into a frame.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;

/// <summary>
/// The constructor wires the scene together; each Frame call is one frame driven by one input line
/// and prints one state line, and Main feeds Frame the lines of standard input.
/// </summary>
public class Player
{
    public Transform redCube, greenCube, spinner;
    public ParticleSystem redStream, greenStream;
    public TextMeshProUGUI distanceText;
    public SphereCreator sphereCreator;
    public InputField urlField;
    public Button downloadButton, exitButton;
    public VisualEffect spinnerEffect, imageEffect;
    /// <summary>
    /// Frame installs this context while the scripts run, so continuations posted during a frame
    /// wait in its queue until RunQueued.
    /// </summary>
    readonly MainThread mainThread = new MainThread();

    public Player()
    {
        // The scene, requested scenes, held keys, mouse position and quit flag are static, so they
        // are reset first; otherwise a second Player, as in each test, would inherit the objects
        // and input of the one before.
        GameObject.scene.Clear();
        SceneManager.requested.Clear();
        Input.held.Clear();
        Input.mousePosition = new Vector3();
        Application.quitCalled = false;
        // A fixed step per frame: in the tests, one frame of a held movement key moves a cube 0.5
        // units.
        Time.deltaTime = 0.1f;

        redCube = new GameObject("Red Cube").AddComponent<RedCubeController>().transform;
        redCube.position = new Vector3(-3, 0.5f, -3);
        greenCube = new GameObject("Green Cube").AddComponent<GreenCubeController>().transform;
        greenCube.position = new Vector3(3, 0.5f, -3);
        redStream = new GameObject("Red Stream").AddComponent<ParticleSystem>();
        greenStream = new GameObject("Green Stream").AddComponent<ParticleSystem>();
        var streams = new GameObject("Particle Streams").AddComponent<ParticleStreamController>();
        streams.redCube = redCube;
        streams.greenCube = greenCube;
        streams.redCubeParticles = redStream;
        streams.greenCubeParticles = greenStream;

        // The sphere prefab is an asset, not part of the scene.
        var spherePrefab = new GameObject("Sphere") { tag = "Sphere" };
        // Instantiate copies every component except the Transform, so each sphere made from this
        // prefab carries its own Renderer for SpheresShown to count.
        spherePrefab.AddComponent<Renderer>();
        // The GameObject constructor added the prefab to GameObject.scene; removing it keeps
        // SendToAll and FindObjectOfType away from it, while clones made from it are still added.
        GameObject.scene.Remove(spherePrefab);
        sphereCreator = new GameObject("Sphere Creator").AddComponent<SphereCreator>();
        sphereCreator.spherePrefab = spherePrefab;
        sphereCreator.materials = new[] { new Material { name = "Red" }, new Material { name = "Green" }, new Material { name = "Blue" } };

        distanceText = new GameObject("Distance Text").AddComponent<TextMeshProUGUI>();
        var sceneManager = new GameObject("Scene Manager").AddComponent<SceneManagerScript>();
        sceneManager.redCube = redCube;
        sceneManager.greenCube = greenCube;
        sceneManager.distanceText = distanceText;
        sceneManager.redCubeParticles = redStream;
        sceneManager.greenCubeParticles = greenStream;

        spinnerEffect = new GameObject("Spinner").AddComponent<VisualEffect>();
        spinner = spinnerEffect.transform;
        spinner.position = new Vector3(0, 1, 5);
        spinner.gameObject.AddComponent<SpinnerController>().visualEffect = spinnerEffect;

        urlField = new GameObject("URL Field").AddComponent<InputField>();
        downloadButton = new GameObject("Download Button").AddComponent<Button>();
        imageEffect = new GameObject("Image Effect").AddComponent<VisualEffect>();
        var downloader = new GameObject("Image Downloader").AddComponent<ImageDownloaderAsync>();
        downloader.urlInputField = urlField;
        downloader.downloadButton = downloadButton;
        downloader.vfxEffect = imageEffect;

        exitButton = new GameObject("Exit Button").AddComponent<Button>();
        exitButton.gameObject.AddComponent<ExitApplication>().exitButton = exitButton;

        // Start is sent only after every reference above is assigned, because Start methods may
        // read them; objects receive it in the order they were made.
        SendToAll("Start");
    }

    /// <summary>
    /// True while posted continuations are waiting; Main and the tests keep running empty frames
    /// until it turns false.
    /// </summary>
    public bool HasQueuedWork => !mainThread.queue.IsEmpty;

    public int SpheresShown => sphereCreator.GetComponentsInChildren<Renderer>().Count(r => r.enabled);

    // Runs one frame with the words of one input line; false once Application.Quit was called.
    public bool Frame(string line)
    {
        var callerContext = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(mainThread);
        // A key is held only for the line that names it, so an empty line releases every key; the
        // mouse position is not reset and keeps its last value.
        Input.held.Clear();
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < words.Length; i++)
        {
            // The round trip keeps only exact member names: "3" parses to D but prints as "D", so
            // it falls through to the other branches.
            if (Enum.TryParse(words[i], out KeyCode key) && key.ToString() == words[i])
            {
                Input.held.Add(key);
            }
            else if (words[i] == "mouse")
            {
                // "mouse 0 10" sets the position to (0, 10, 0) and holds button 0 for this frame;
                // a missing word throws IndexOutOfRangeException, and a word that is not a number
                // throws FormatException.
                Input.mousePosition = new Vector3(float.Parse(words[++i]), float.Parse(words[++i]), 0);
                Input.held.Add(KeyCode.Mouse0);
            }
            else if (words[i] == "type")
            {
                urlField.text = words[++i];
            }
            else if (words[i] == "click" && (words[i + 1] == "download" || words[i + 1] == "exit"))
            {
                (words[++i] == "exit" ? exitButton : downloadButton).onClick.Invoke();
            }
            else if (words[i] == "touch")
            {
                // No physics: the collider is handed to the spinner's trigger at once.
                var other = new GameObject("Touch") { tag = words[i + 4] };
                // "touch x y z tag" reads four words ahead, and the loop skips them below; the
                // Touch object stays in GameObject.scene after the frame.
                other.transform.position = new Vector3(float.Parse(words[i + 1]), float.Parse(words[i + 2]), float.Parse(words[i + 3]));
                spinner.gameObject.SendMessage("OnTriggerStay", other.AddComponent<Collider>());
                i += 4;
            }
            else
            {
                Console.Error.WriteLine("Unknown word: " + words[i]);
            }
        }
        // Update runs first and the posted work after it, so a continuation queued by a button
        // click or during Update runs in the same frame.
        SendToAll("Update");
        mainThread.RunQueued();
        SynchronizationContext.SetSynchronizationContext(callerContext);
        Console.WriteLine(State());
        // The flag is read after the whole frame, so a quit during the line's words still lets
        // Update run and the state line print.
        return !Application.quitCalled;
    }

    void SendToAll(string methodName)
    {
        // A snapshot is taken because scripts can create objects while they handle the message,
        // and a List changed during foreach throws; objects made now get the next message.
        foreach (var gameObject in GameObject.scene.ToArray())
        {
            gameObject.SendMessage(methodName);
        }
    }

    string State()
    {
        return $"red {redCube.position} green {greenCube.position} |{distanceText.text}| spheres shown {SpheresShown}"
            + $" | red stream {Stream(redStream)} | green stream {Stream(greenStream)}"
            + $" | spinner {spinner.rotation.eulerAngles} {Effect(spinnerEffect)} | image effect {Effect(imageEffect)}"
            + " | scene asked: " + string.Join(", ", SceneManager.requested);
    }

    static string Stream(ParticleSystem stream)
    {
        var velocity = stream.velocityOverLifetime;
        return $"at {stream.transform.position} facing {stream.transform.rotation.eulerAngles} velocity {new Vector3(velocity.x, velocity.y, velocity.z)}";
    }

    static string Effect(VisualEffect effect) =>
        string.Join(" ", effect.values.Select(v => v.Key + " " + (v.Value is Texture2D texture ? texture.data.Length + " bytes" : v.Value)));

    // Unity's main thread: what is posted to it runs once a frame, after Update.
    class MainThread : SynchronizationContext
    {
        public readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue((callback, state));

        public void RunQueued()
        {
            // The count is taken first, so work posted while the queue drains waits for the next
            // frame instead of keeping this loop running.
            for (int count = queue.Count; count > 0 && queue.TryDequeue(out var work); count--)
            {
                work.Item1(work.Item2);
            }
        }
    }

    static void Main()
    {
        var player = new Player();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Frame(line))
            {
                return;
            }
        }
        // A download in flight finishes in frames of its own.
        while (player.HasQueuedWork && player.Frame(""))
        {
            // Each of these extra frames prints a state line; the loop stops once the queue is
            // empty or Quit has been called.
            Thread.Sleep(100);
        }
    }
}
