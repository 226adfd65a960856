namespace valreza.Recognition.ImproveAndNormalize
{
    public enum ValidationType
    {
        //regex valid, normalizable
        Valid,

        //regex not valid
        Invalid,

        //nothing todo with this result - used insted of returning 'null'
        NotSettoValid
    }
}
