/*
 * The four directions the snake can face; Steps in SnakeForm is indexed by this order.
 */
namespace Snake
{
    enum Facing
    {
        Up,
        Down,
        Left,
        Right
    }
}
