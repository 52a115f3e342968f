<?xml version="1.0" encoding="UTF-8"?>
<wfs:FeatureCollection xmlns:wfs="http://www.opengis.net/wfs" xmlns:gml="http://www.opengis.net/gml" xmlns:m="urn:metropolis:features">
  <gml:name>Metro istasyonları</gml:name>
  <gml:featureMember>
    <m:istasyonlar gml:id="istasyonlar.1">
      <m:Ad>Taksim</m:Ad><m:Ilce>Beyoğlu</m:Ilce><m:Yolcu>52000</m:Yolcu>
      <m:geometry><gml:Point srsName="EPSG:4326"><gml:coordinates>28.9869,41.0369</gml:coordinates></gml:Point></m:geometry>
    </m:istasyonlar>
  </gml:featureMember>
  <gml:featureMember>
    <m:istasyonlar gml:id="istasyonlar.2">
      <m:Ad>Şişhane</m:Ad><m:Ilce>Beyoğlu</m:Ilce><m:Yolcu>21000</m:Yolcu>
      <m:geometry><gml:Point srsName="EPSG:4326"><gml:coordinates>28.9745,41.0285</gml:coordinates></gml:Point></m:geometry>
    </m:istasyonlar>
  </gml:featureMember>
  <gml:featureMember>
    <m:istasyonlar gml:id="istasyonlar.3">
      <m:Ad>Levent</m:Ad><m:Ilce>Beşiktaş</m:Ilce><m:Yolcu>38000</m:Yolcu>
      <m:geometry><gml:Point srsName="EPSG:4326"><gml:coordinates>29.0110,41.0775</gml:coordinates></gml:Point></m:geometry>
    </m:istasyonlar>
  </gml:featureMember>
  <gml:featureMember>
    <m:istasyonlar gml:id="istasyonlar.4">
      <m:Ad>Kadıköy</m:Ad><m:Ilce>Kadıköy</m:Ilce><m:Yolcu>47000</m:Yolcu>
      <m:geometry><gml:Point srsName="EPSG:4326"><gml:coordinates>29.0240,40.9910</gml:coordinates></gml:Point></m:geometry>
    </m:istasyonlar>
  </gml:featureMember>
</wfs:FeatureCollection>
