public partial class NewHandToturialSys
{
    /// <summary>Local sub-step (LocalNewHandStep), cleared to 0 by CleanLocalStep.</summary>
    public enum eStepStatus
    {
        First,
        Second,
        Third,
        Fourth,
        Fifth,
        Sixth,
        Seventh,
        Eighth,
        Ninth,
        Tenth,
        Eleventh,
        Twelfth,
        Thirteenth,
        Fourteenth,
        Fifteenth,
        Sixteenth,
        Seventeenth,
    }
    /// <summary>Tutorial progress in dynamic flag 3. 0 is the first step (LoginManager starts the
    /// tutorial at status 0); the steps are taken 5 apart with their sub-stages after them, so
    /// UI002's checks (status &gt; 40, &gt;= 70) fall between steps.</summary>
    public enum eNewHandStep
    {
        StepOne_One = 0,
        StepTwo_One = 5,
        StepThree_One = 10,
        StepFour_One = 15,
        StepFive_One = 20,
        StepSix_One = 25,
        StepSeven_One = 30,
        StepEigth_One = 35,
        StepEigth_Two,
        StepEigth_Three,
        StepNine_One = 40,
        StepTen_One = 45,
        StepEleven_One = 50,
        StepEleven_Two,
        StepTwelve_One = 55,
        StepTwelve_Two,
        StepThirteen_One = 60,
        StepFourteen_One = 65,
        StepFifteen_One = 70,
        StepSixteen_One = 75,
        StepSeventeen_One = 80,
        StepEighteen_One = 85,
    }
}
