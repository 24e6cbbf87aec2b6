/// <summary>
/// Laser shot of a BulletLauncher: flies and hits as a Bullet does.
/// </summary>
public class Laser : Bullet
{
} // class Laser
