namespace RALTAVEL.AirlineExecutive
{
}
