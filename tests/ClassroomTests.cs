using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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
}
