namespace QuavaRa
{
    /// <summary>
    /// Turns the player's input into one action on the controller (jump, gravity flip or blink);
    /// Controller2D calls it once a frame while the player runs.
    /// </summary>
    public interface IInputController
    {
        void Update(Controller2D controller);
    }
}
