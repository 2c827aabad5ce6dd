// The results bars scene: a results screen whose bars animate to their values when it opens: two SimpleBars
// (children Background, Foreground, Text), a ComplexBar of three scores with its target range and star
// (children Background, FrontScoreBar, MiddleScoreBar, BackScoreBar, their ScoreTexts, CalcScoreBar,
// TargetGraphic, Star) and a SimpleCountUp (child Text). The colour types are per build index.
using System.Linq;
using UnityEngine;
using static Player.Kit;

namespace Player.Scenes
{
    public static class ResultsBars
    {
        static SolriVioUtility.ColorType[] Each(SolriVioUtility.ColorType t) => Enumerable.Repeat(t, 6).ToArray();
        static readonly SolriVioUtility.ColorType Low = SolriVioUtility.ColorType.GreyDark, High = SolriVioUtility.ColorType.Primary,
            Back = SolriVioUtility.ColorType.Extra;

        static SimpleBar Bar(string name, Transform parent, float x, float value, float max)
        {
            var rt = Rect(name, parent, x, -50, 120, 400);
            Stretch(Image("Background", rt).rectTransform);
            Image("Foreground", rt, 0, 0, 100, 0);
            Tmp("Text", rt, "", 0, 230, 200, 50);
            var bar = rt.gameObject.Add<SimpleBar>();
            bar.lowColorType = Each(Low);
            bar.highColorType = Each(High);
            bar.bgColorType = Each(Back);
            bar.value = value;
            bar.maxvalue = max;
            bar.autoStart = true;
            return bar;
        }

        [Scene("ResultsBars")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var c = Canvas("Canvas").transform;
            Tmp("Title", c, "Your results", 0, 450, 600);

            var accuracy = Bar("AccuracyBar", c, -600, 7, 10);
            accuracy.showAsPercentage = true;
            accuracy.symbol = "%";
            Bar("LevelsBar", c, -400, 3, 5).showAsFraction = true;

            // The week's three scores: front, middle and back bars, the target range behind them and a star
            // that shows when the best score reaches the target's top.
            var rt = Rect("WeekBar", c, 0, -50, 200, 400);
            Stretch(Image("Background", rt).rectTransform);
            foreach (var part in new[] { "BackScoreBar", "MiddleScoreBar", "FrontScoreBar" }) Image(part, rt, 0, 0, 160, 0);
            foreach (var part in new[] { "FrontScoreText", "MiddleScoreText", "BackScoreText" }) Tmp(part, rt, "", 0, 230, 200, 50);
            Image("CalcScoreBar", rt, 0, 0, 160, 400);
            Image("TargetGraphic", rt, -90, 0, 20, 0);
            var star = Image("Star", rt, 0, 260, 60, 60).gameObject.Add<Animation>();
            star.clip = new AnimationClip { name = "StarPop" };
            var week = rt.gameObject.Add<ComplexBar>();
            week.lowFrontColorType = week.lowMiddleColorType = week.lowBackColorType = Each(Low);
            week.highFrontColorType = week.highMiddleColorType = week.highBackColorType = Each(High);
            week.bgColorType = Each(Back);
            week.frontValue = 6; week.middleValue = 9; week.backValue = 4;
            week.targetValueLow = 5; week.targetValueHigh = 8;
            week.startDelay = 0.5f;
            week.autoStart = true;

            var pointsRt = Rect("Points", c, 400, 0, 300, 100);
            Tmp("Text", pointsRt, "", 0, 0, 300, 100);
            var points = pointsRt.gameObject.Add<SimpleCountUp>();
            points.value = 1250;
            points.symbol = " pts";
            points.autoStart = true;
        }
    }
}
