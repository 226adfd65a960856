namespace valreza.Learning.Core.IServices.Programmability
{
    // Summary:
    //     Programmability to check if an export should be canceled.
    public interface ISplitThisPreExportValidation
    {
        // Summary:
        //     Method is invoked before the outputs of the current batch are to be written.
        //     The batch can be validated here and stopped if necessary.
        //
        // Parameters:
        //   batch:
        //     Object of Type valreza.SplitThis.Engine.Business.SeparateBatch.
        void Validate(object batch);
    }
}
