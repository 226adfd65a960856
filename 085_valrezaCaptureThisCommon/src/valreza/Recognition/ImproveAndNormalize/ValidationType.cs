namespace valreza.Recognition.ImproveAndNormalize
{
    public enum ValidationType
    {
        //regex valid, normalizable
        Valid,

        //regex not valid
        Invalid,

        //nothing todo with this result - used insted of returning 'null'
        NotSettoValid,
        // used by the learning services (030)
        All = 3,
        AutoValid = 4,
        Bad = 5,
        Unsure = 6
    }
}
