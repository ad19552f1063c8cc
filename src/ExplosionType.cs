/// <summary>
/// Enumeration for the explosion type that will dictate the color of the particles.
/// </summary>
public enum ExplosionType
{
        /// <summary>
        /// Default is the zero value, so an unset ExplosionType is Default.
        /// </summary>
        Default,
        Asteroid
}
