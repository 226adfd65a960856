/*
 * Declares a booking programmability type adding no members to ProgrammabilityBase.
 */
using valreza.Learning.Core.IServices.Programmability;

namespace valreza.Learning.Core.Services.Booking
{
    public class BookingProgrammability : ProgrammabilityBase
    {
    }
}
