using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ClassroomTests : SceneTest
{
    EquationMiniGame Equations()
    {
        EquationMiniGame game = Add<EquationMiniGame>(Go("Equations"));
        game.arrayOfInstructionsText = new[] { Go("Instruction") };
        game.nextButton = Go("Next");
        game.refreshButton = Go("Refresh");
        game.nextButton.SetActive(false);
        game.refreshButton.SetActive(false);
        game.hitPS = Add<ParticleSystem>(Go("Hit"));
        game.wrongsound = new AudioClip { name = "wrong" };
        for (int row = 0; row < 2; row++)
        {
            game.arrayOfEquationBoxes[row] = Add<Text>(Go("Sum" + row, -4, 2 - row * 3));
            SpriteRenderer box = Go("Blank" + row, -1, 2 - row * 3, 1, 1).GetComponent<SpriteRenderer>();
            if (row == 0) game.destinationBox1 = box; else game.destinationBox2 = box;
            GameObject answers = Go("Answers_" + (row + 1));
            for (int i = 0; i < 3; i++)
            {
                GameObject answer = Go("Answer", 2 + i * 1.5f, 2 - row * 3, 1, 1, answers);
                Add<BoxCollider2D>(answer);
                GameObject canvas = Go("Canvas", 0, 0, 0, 0, answer);
                Add<Canvas>(canvas);
                (row == 0 ? game.arrayOfAnswerBoxes1 : game.arrayOfAnswerBoxes2).Add(Add<Text>(Go("Number", 0, 0, 0, 0, canvas)));
                game.arrayOfBoxesToDrag.Add(answer);
            }
        }
        return game;
    }

    static int Sum(Text equation) { return equation.text.Split(' ').Where(t => int.TryParse(t, out _)).Sum(int.Parse); }

    [Fact]
    public void EquationsTakeTheirRightAnswers()
    {
        EquationMiniGame game = Equations();
        Seconds(2);
        for (int row = 0; row < 2; row++)
        {
            GameObject right = game.arrayOfBoxesToDrag.Skip(row * 3).Take(3).First(a => a.GetComponentInChildren<Text>().text == Sum(game.arrayOfEquationBoxes[row]).ToString());
            Vector3 from = right.transform.position;
            Drag(from.x, from.y, -1, 2 - row * 3);
            Assert.Equal(new Vector3(-1, 2 - row * 3, 0).ToString(), right.transform.position.ToString());
        }
        Seconds(0.2f);
        Assert.True(game.nextButton.activeSelf && game.refreshButton.activeSelf);
    }

    // Seed 0 draws one wrong number twice for a row unless each drawn number is kept out of the next draws.
    [Fact]
    public void EquationBoxesShowDistinctNumbers()
    {
        Random.InitState(0);
        EquationMiniGame game = Equations();
        Seconds(1);
        foreach (List<Text> row in new[] { game.arrayOfAnswerBoxes1, game.arrayOfAnswerBoxes2 })
            Assert.Equal(3, row.Select(t => t.text).Distinct().Count());
    }

    // A wrong answer released on its sum sounds wrong and goes back, its orders lowered again; released elsewhere it only goes back.
    [Fact]
    public void EquationWrongAnswerGoesBack()
    {
        EquationMiniGame game = Equations();
        Seconds(1);
        GameObject wrong = game.arrayOfBoxesToDrag.Take(3).First(a => a.GetComponentInChildren<Text>().text != Sum(game.arrayOfEquationBoxes[0]).ToString());
        Vector3 from = wrong.transform.position;
        Drag(from.x, from.y, -1, 2);
        Assert.True(Logged("AudioSource Effects: one shot wrong"));
        Assert.Equal(from.ToString(), wrong.transform.position.ToString());
        Assert.Equal(0, wrong.GetComponentInChildren<Canvas>().sortingOrder);
        Host.Log.Clear();
        Drag(from.x, from.y, 0, -4);
        Assert.False(Logged("AudioSource Effects: one shot wrong"));
        Assert.Equal(from.ToString(), wrong.transform.position.ToString());
        Assert.False(game.nextButton.activeSelf || game.refreshButton.activeSelf);
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static List<int> Used() { return (List<int>)typeof(ExaminationScene).GetField("arrayOfCharacterNumberUsed", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }

    // Four pupils, each with a name and an equation row (y = 3 - 1.5 i); three answers at x = 4.
    ExaminationScene Exam()
    {
        ExaminationScene exam = Add<ExaminationScene>(Go("Exam"));
        exam.subtitleText = Add<Text>(Go("Subtitle"));
        exam.arrayOfChatMessages = new List<string> { "Hello", "9 come" };
        exam.arrayOfPostChatMessages = new List<string> { "Good 9" };
        exam.arrayOfPreAudios = new List<AudioClip> { Clip("hello"), Clip("come") };
        exam.arrayOfPostAudios = new List<AudioClip> { Clip("good") };
        exam.arrayOfNames = new Text[4];
        exam.arrayOfEquations = new BoxCollider2D[4];
        for (int i = 0; i < 4; i++)
        {
            exam.arrayOfCharacters[i] = Add<Animator>(Go("Pupil" + i)).gameObject;
            exam.arrayOfNames[i] = Add<Text>(Go("Name"));
            exam.arrayOfNames[i].text = "N" + i;
            GameObject equation = Go("Equation", -3, 3 - i * 1.5f, 4, 1);
            Add<Text>(equation);
            exam.arrayOfEquations[i] = Add<BoxCollider2D>(equation);
            exam.arrayOfPreAudiosForCharacters.Add(Clip("come" + i));
            exam.arrayOfPostAudiosForCharacters.Add(Clip("good" + i));
        }
        exam.arrayOfAnswers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            exam.arrayOfAnswers[i] = Go("Answer", 4, 3 - i * 1.5f, 1, 1);
            Add<BoxCollider2D>(exam.arrayOfAnswers[i]);
            Add<Text>(Go("Number", 0, 0, 0, 0, Add<Canvas>(Go("Canvas", 0, 0, 0, 0, exam.arrayOfAnswers[i])).gameObject));
        }
        exam.nextButton = Go("Next");
        exam.refreshButton = Go("Refresh");
        exam.nextButton.SetActive(false);
        exam.refreshButton.SetActive(false);
        exam.hitPS = Add<ParticleSystem>(Go("Hit"));
        return exam;
    }

    static GameObject Answer(ExaminationScene exam, bool right)
    {
        string sum = Sum(exam.arrayOfEquations[exam.selectedCharacterNumber].GetComponent<Text>()).ToString();
        return exam.arrayOfAnswers.First(a => (a.GetComponentInChildren<Text>().text == sum) == right);
    }

    static void DragOnBlank(ExaminationScene exam, GameObject answer)
    {
        Drag(answer.transform.position.x, answer.transform.position.y, -3, 3 - exam.selectedCharacterNumber * 1.5f);
    }

    [Fact]
    public void ExaminationPupilAnswersAndTheSceneReloadsForTheNext()
    {
        Used().Clear();
        ExaminationScene exam = Exam(), next = null;
        Seconds(3.5f);
        int pupil = exam.selectedCharacterNumber;
        // The first pupil hears the teacher's first line, then its own, with its name for the 9.
        Assert.True(Logged("AudioSource Effects: one shot hello") && Logged("AudioSource Effects: one shot come" + pupil));
        Assert.Equal("N" + pupil + " come", exam.subtitleText.text);
        Assert.True(Logged("Animator Pupil" + pupil + ": CHARACTER_Attendence") && !exam.subtitleText.enabled);
        GameObject right = Answer(exam, true);
        DragOnBlank(exam, right);
        Assert.Equal(new Vector3(0.5f, 3 - pupil * 1.5f, 0).ToString(), right.transform.position.ToString());
        Assert.True(Logged("AudioSource Effects: one shot cheer") && exam.refreshButton.activeSelf && !exam.nextButton.activeSelf);
        UnityEngine.Object.DontDestroyOnLoad(Camera.main);
        UnityEngine.Object.DontDestroyOnLoad(sound);
        SceneManager.sceneLoaded += (scene, mode) => next = Exam();
        Host.Log.Clear();
        exam.RunSceneForTheNextCharacter();
        Seconds(2);
        Assert.NotEqual(pupil, next.selectedCharacterNumber);
        Assert.False(Logged("AudioSource Effects: one shot hello"));
        Assert.True(Logged("AudioSource Effects: one shot come" + next.selectedCharacterNumber));
    }

    // The last pupil: a wrong answer goes back with its orders lowered again; the right one shows next, once.
    [Fact]
    public void ExaminationWrongAnswerGoesBackAndTheLastPupilShowsNext()
    {
        Used().Clear();
        Used().AddRange(new[] { 0, 1, 2 });
        ExaminationScene exam = Exam();
        Seconds(2);
        Assert.Equal(3, exam.selectedCharacterNumber);
        GameObject wrong = Answer(exam, false);
        Vector3 from = wrong.transform.position;
        DragOnBlank(exam, wrong);
        Assert.Equal(from.ToString(), wrong.transform.position.ToString());
        Assert.Equal(0, wrong.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(0, wrong.GetComponentInChildren<Canvas>().sortingOrder);
        Assert.False(exam.nextButton.activeSelf || exam.refreshButton.activeSelf);
        GameObject right = Answer(exam, true);
        DragOnBlank(exam, right);
        Assert.True(exam.nextButton.activeSelf && !exam.refreshButton.activeSelf);
        Assert.Empty(Used());
        // Dropped again, during the closing lines or after them, it counts no more.
        DragOnBlank(exam, right);
        Seconds(2);
        DragOnBlank(exam, right);
        Assert.False(exam.refreshButton.activeSelf);
    }

    // Two characters on the main page at x = -3 and 0; each page has three parts on its left page
    // (x = -4) and their model on its right page, painted in the three colours in order.
    ColoringMiniGame Coloring()
    {
        ColoringMiniGame game = Add<ColoringMiniGame>(Go("Coloring"));
        game.arrayOfColors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
        game.mainPage = Go("MainPage");
        game.coloringPopup = Go("Popup").transform;
        game.goToMainPageButton = Go("Home");
        game.arrayOfInstructionsText = new[] { Go("Instruction") };
        game.nextButton = Go("Next");
        game.nextButton.SetActive(false);
        game.hitPS = Add<ParticleSystem>(Go("Hit"));
        game.fireworkPS = Add<ParticleSystem>(Go("Fireworks"));
        game.arrayOfSelectionCharacter = new BoxCollider2D[2];
        game.arrayOfColoringPages = new GameObject[2];
        for (int c = 0; c < 2; c++)
        {
            game.arrayOfSelectionCharacter[c] = Add<BoxCollider2D>(Go("Character", -3 + c * 3, 0, 2, 2, game.mainPage));
            GameObject page = game.arrayOfColoringPages[c] = Go("Page" + c, 0, 0, 0, 0, game.coloringPopup.gameObject);
            GameObject left = Go("Parts", 0, 0, 0, 0, Go("page_L", 0, 0, 0, 0, page)), right = Go("Parts", 0, 0, 0, 0, Go("page_R", 0, 0, 0, 0, page));
            for (int p = 0; p < 3; p++)
            {
                Add<BoxCollider2D>(Go("Part", -4, 2 - p * 2, 1, 1, left));
                Go("Model", 4, 2 - p * 2, 1, 1, right).GetComponent<SpriteRenderer>().color = game.arrayOfColors[p];
            }
            page.SetActive(false);
        }
        return game;
    }

    [Fact]
    public void ColoringPageIsPaintedToMatchItsModel()
    {
        ColoringMiniGame game = Coloring();
        Seconds(0.1f);
        Press(0, 0);
        Release(0, 0);
        Assert.True(game.arrayOfColoringPages[1].activeSelf && !game.mainPage.activeSelf && game.goToMainPageButton.activeSelf);
        Seconds(1);
        Transform parts = game.arrayOfColoringPages[1].transform.Find("page_L").GetChild(0);
        for (int p = 0; p < 3; p++)
            Assert.Contains(game.arrayOfColors, c => c == parts.GetChild(p).GetComponent<SpriteRenderer>().color);
        for (int round = 1; round >= 0; round--)
            for (int p = 0; p < 3; p++)
            {
                game.SelectColorAt((p + round) % 3);
                Press(-4, 2 - p * 2);
                Release(-4, 2 - p * 2);
                Seconds(0.5f);
                Assert.Equal(round == 0 && p == 2, game.nextButton.activeSelf);
            }
        Assert.True(game.fireworkPS.isPlaying);
        game.OpenMainPage();
        Assert.True(game.mainPage.activeSelf && !game.arrayOfColoringPages[1].activeSelf && !game.goToMainPageButton.activeSelf);
    }
}
