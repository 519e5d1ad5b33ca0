namespace ZALNERO.AUD.AUDCommon
{
}
