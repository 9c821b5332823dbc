namespace WebCompanionInstaller.MelrariaGeoService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://melraria.com/", ConfigurationName="MelrariaGeoService.GeoIPServiceSoap")]
    public interface GeoIPServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melraria.com/GetIpLocation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetIpLocation(string sIp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melraria.com/GetIpLocation_2_0", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetIpLocation_2_0(string sIp);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melraria.com/GetLocation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetLocation();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melraria.com/GetCountryISO2ByName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetCountryISO2ByName(string countryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://melraria.com/GetCountryNameByISO2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetCountryNameByISO2(string iso2Code);
    }
}
