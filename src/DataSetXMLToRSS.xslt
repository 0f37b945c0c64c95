<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the search DataSet's XML (RSSConnectSearchResults: Table rows and one Summary row)
     into RSS 1.0, with the search text, the ignored stop words and the date in the channel,
     so that the skin shows them above the results. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:rdf="http://www.w3.org/1999/02/22-rdf-syntax-ns#"
    xmlns:dc="http://purl.org/dc/elements/1.1/"
    xmlns="http://purl.org/rss/1.0/">
  <xsl:output method="xml" indent="yes" />

  <xsl:template match="/RSSConnectSearchResults">
    <rdf:RDF>
      <channel rdf:about="RSSConnectSearchResults">
        <title>Search results for: <xsl:value-of select="Summary/SearchText" /></title>
        <link>RSSConnectSearchResults</link>
        <description>
          <xsl:value-of select="count(Table)" /> found.
          <xsl:if test="normalize-space(Summary/StopWords)">Stop words ignored: <xsl:value-of select="Summary/StopWords" /></xsl:if>
        </description>
        <dc:date><xsl:value-of select="Summary/SearchDate" /></dc:date>
      </channel>
      <xsl:for-each select="Table">
        <item rdf:about="{Link}">
          <title><xsl:value-of select="Title" /></title>
          <link><xsl:value-of select="Link" /></link>
          <dc:date><xsl:value-of select="Date" /></dc:date>
          <description><xsl:value-of select="Description" /></description>
        </item>
      </xsl:for-each>
    </rdf:RDF>
  </xsl:template>
</xsl:stylesheet>
